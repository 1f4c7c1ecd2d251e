using MIVAZA.Data;
using MIVAZA.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.IO;
using System.Threading.Tasks;
using System;

namespace MIVAZA.Middleware
{
    /// <summary>
    /// Records each request and response as one ApiAuditLog row, with credential and contact fields
    /// in either body masked before they are stored.
    /// </summary>
    public class AuditLoggingMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly ILogger<AuditLoggingMiddleware> _logger;
        /// <summary>
        /// The middleware is built once for the app, so a scoped ApplicationDbContext cannot be
        /// injected here and is resolved per request instead.
        /// </summary>
        private readonly IServiceProvider _serviceProvider; // Use service provider to create scope

        public AuditLoggingMiddleware(RequestDelegate next, ILogger<AuditLoggingMiddleware> logger, IServiceProvider serviceProvider)
        {
            _next = next;
            _logger = logger;
            _serviceProvider = serviceProvider;
        }

        public async Task Invoke(HttpContext context)
        {
            // Log request details
            var auditLog = new ApiAuditLog
            {
                Timestamp = DateTime.UtcNow,
                HttpMethod = context.Request.Method ?? "UNKNOWN",
                Path = context.Request.Path,
                QueryString = context.Request.QueryString.ToString(),
                UserId = context.User?.Identity?.Name ?? "Anonymous",
                IpAddress = context.Connection.RemoteIpAddress?.ToString(),
                RequestBody = string.Empty, // Initialize the RequestBody to an empty string
                ResponseBody = string.Empty // Initialize the ResponseBody to an empty string
            };

            // Capture request body if it exists
            if (context.Request.ContentLength > 0 && context.Request.Body.CanRead)
            {
                // Buffering is switched on before reading so the position reset below works and
                // downstream handlers still receive the full body.
                context.Request.EnableBuffering(); // Allow stream to be read multiple times
                // leaveOpen keeps the request stream usable after the reader is disposed.
                using (var reader = new StreamReader(context.Request.Body, leaveOpen: true))
                {
                    var requestBody = await reader.ReadToEndAsync();
                    auditLog.RequestBody = MaskSensitiveData(requestBody); // Mask sensitive data
                    context.Request.Body.Position = 0; // Reset stream for downstream middleware
                }
            }

            // Capture response body
            var originalBodyStream = context.Response.Body;
            // The real response stream is swapped for this buffer so the body can be read back
            // after the pipeline writes it.
            var responseBody = new MemoryStream();
            try
            {
                context.Response.Body = responseBody;

                // If a later component throws, nothing is saved to the audit table and the finally
                // block still restores the original stream.
                await _next(context); // Call the next middleware in the pipeline

                // Rewinding is required because the buffer's position sits at the end after
                // downstream writes.
                responseBody.Seek(0, SeekOrigin.Begin);
                var responseText = await new StreamReader(responseBody).ReadToEndAsync();
                auditLog.ResponseBody = MaskSensitiveData(responseText); // Mask sensitive data
                auditLog.StatusCode = context.Response.StatusCode;

                responseBody.Seek(0, SeekOrigin.Begin);
                // Without this copy the client would receive an empty body, since everything was
                // written to the buffer.
                await responseBody.CopyToAsync(originalBodyStream); // Copy the response to the original stream

                // Use IServiceProvider to create a scope and get ApplicationDbContext
                using (var scope = _serviceProvider.CreateScope())
                {
                    // The audit row is saved only after the response is copied, so a database
                    // failure here surfaces after the client body was already written.
                    var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                    dbContext.ApiAuditLogs.Add(auditLog); // Add log to the database
                    await dbContext.SaveChangesAsync();    // Save log
                }
            }
            finally
            {
                context.Response.Body = originalBodyStream; // Restore the original response stream
                responseBody.Dispose(); // Ensure MemoryStream is disposed
            }
        }

        // Function to mask sensitive data
        private string MaskSensitiveData(string input)
        {
            // Null and empty bodies are returned as they are, so nothing is stored for them beyond
            // what the caller set.
            if (string.IsNullOrEmpty(input)) return input;

            // Mask login credentials (username/password)
            var sensitiveKeys = new[] { "password", "oldPassword", "newPassword", "token", "email", "username", "userName" };
            foreach (var key in sensitiveKeys)
            {
                // Matches a JSON-style "key": "value" pair; the lazy match stops at the first
                // following quote, and only string values are replaced.
                var pattern = $"(\\\"{key}\\\")\\s*:\\s*\\\"(.*?)\\\"";
                // IgnoreCase means the paired spellings in the key list overlap, so each matching
                // field is simply replaced again.
                input = System.Text.RegularExpressions.Regex.Replace(input, pattern, "$1: \"***\"", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }

            return input;
        }
    }
}
