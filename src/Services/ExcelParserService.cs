/*
 * Reads uploaded Excel workbooks with ClosedXML and turns the rows of the first worksheet into
 * model objects for MFN rates, PSR rules, TRS schedules and HS code correlations. Each parser
 * copies the upload into a MemoryStream, opens it as a workbook and skips the first used row as a
 * header. It then reads fixed column positions, except for TRS, whose columns from the fourth
 * onward are named by the header row and packed into JSON. HS codes are cleaned in three different
 * ways: digits only, letters and digits only, or with colons, dots and spaces removed. The class
 * keeps no state, so one instance can parse any number of files.
 */
using ClosedXML.Excel;
using MIVAZA.Models;
using System.IO;
using System.Text.RegularExpressions;
using System.Text.Json;

namespace MIVAZA.Services
{
    public class ExcelParserService : IExcelParserService
    {
        /// <summary>
        /// Expects column 1 to hold the code, column 2 the description, column 3 the Khmer
        /// description and column 4 the rate.
        /// </summary>
        public async Task<List<CountyMFNData>> ParseMFNDataAsync(IFormFile excelFile)
        {
            var mfnDataList = new List<CountyMFNData>();

            // A zero-length file skips parsing and returns an empty list instead of throwing.
            if (excelFile.Length > 0)
            {
                using (var stream = new MemoryStream())
                {
                    await excelFile.CopyToAsync(stream);
                    // CopyToAsync leaves the position at the end of the stream, so it is moved
                    // back to 0 for ClosedXML to read from the start.
                    stream.Position = 0;

                    using (var workbook = new XLWorkbook(stream))
                    {
                        var worksheet = workbook.Worksheet(1); // First worksheet
                        // RowsUsed yields only rows with content, so blank rows in the sheet are
                        // not turned into records.
                        var rows = worksheet.RowsUsed().Skip(1); // Skip header

                        foreach (var row in rows)
                        {
                            var codeValue = row.Cell(1).GetValue<string>();
                            // Keeps digits only. For example, "0101.21 00" becomes "01012100".
                            var code = Regex.Replace(codeValue, @"[^\d]", "");
                            var description = row.Cell(2).GetValue<string>();
                            var description_kh = row.Cell(3).GetValue<string>();
                            // The rate is kept as the cell's text, so values such as "5%" or
                            // "Free" pass through unchanged.
                            var rate = row.Cell(4).GetValue<string>();

                            mfnDataList.Add(new CountyMFNData
                            {
                                Code = code,
                                Description = description,
                                Description_Kh = description_kh,
                                Rate = rate
                            });
                        }
                    }
                }
            }

            return mfnDataList;
        }

        /// <summary>
        /// Same layout and cleaning as the MFN parser, but with three columns: code, description
        /// and PSR text.
        /// </summary>
        public async Task<List<FTAPSRData>> ParsePSRDataAsync(IFormFile excelFile)
        {
            var psrDataList = new List<FTAPSRData>();

            if (excelFile.Length > 0)
            {
                using (var stream = new MemoryStream())
                {
                    await excelFile.CopyToAsync(stream);
                    stream.Position = 0;

                    using (var workbook = new XLWorkbook(stream))
                    {
                        var worksheet = workbook.Worksheet(1); // First worksheet
                        var rows = worksheet.RowsUsed().Skip(1); // Skip header

                        foreach (var row in rows)
                        {
                            var codeValue = row.Cell(1).GetValue<string>();
                            // Strips every non-digit from the code, as the MFN parser does.
                            var code = Regex.Replace(codeValue, @"[^\d]", "");
                            var description = row.Cell(2).GetValue<string>();
                            var psr = row.Cell(3).GetValue<string>();

                            psrDataList.Add(new FTAPSRData
                            {
                                Code = code,
                                Description = description,
                                PSR = psr
                            });
                        }
                    }
                }
            }

            return psrDataList;
        }

        /// <summary>
        /// Unlike the other parsers this one runs synchronously and throws InvalidDataException on
        /// an empty file rather than returning an empty list.
        /// </summary>
        public List<FTATRSData> ParseTRSData(IFormFile file)
        {
            var trsDataList = new List<FTATRSData>();

            if (file.Length == 0)
            {
                throw new InvalidDataException("The uploaded file is empty.");
            }

            using (var memoryStream = new MemoryStream())
            {
                file.CopyTo(memoryStream);
                memoryStream.Position = 0;

                using (var workbook = new XLWorkbook(memoryStream))
                {
                    var worksheet = workbook.Worksheet(1); // Adjust index if necessary
                    if (worksheet == null)
                    {
                        throw new InvalidDataException("No worksheet found in the uploaded file.");
                    }

                    var rows = worksheet.RowsUsed().Skip(1); // Skip header row
                    var headerRow = worksheet.FirstRowUsed();
                    if (headerRow == null)
                    {
                        throw new InvalidDataException("No header row found in the uploaded file.");
                    }

                    // Header texts are trimmed and a null header becomes an empty string. They are
                    // listed in column order, so headers[i - 1] names column i.
                    var headers = headerRow.Cells(false).Select(cell => cell.GetValue<string>()?.Trim() ?? string.Empty).ToList();

                    foreach (var row in rows)
                    {
                        var hsCode = row.Cell(1).GetValue<string>() ?? string.Empty;
                        // Keeps letters as well as digits, so "AB-01.02" becomes "AB0102". This
                        // differs from the digits-only cleaning in the MFN and PSR parsers.
                        var cleanHSCode = Regex.Replace(hsCode, @"[^a-zA-Z0-9]", ""); // Ensure HSCode cleanliness
                        var description = row.Cell(2).GetValue<string>() ?? string.Empty;
                        var description_kh = row.Cell(3).GetValue<string>() ?? string.Empty;

                        // Columns from the fourth up to the header count become key-value pairs.
                        // For example, headers [HS, Desc, DescKh, 2024, 2025] give {"2024": cell
                        // 4, "2025": cell 5}.
                        var trsValues = new Dictionary<string, string>();

                        // Iterate over all cells and store them dynamically in the TRSJson field
                        for (int i = 4; i <= headers.Count; i++)
                        {
                            string header = headers[i - 1];  // Get column name
                            string cellValue = row.Cell(i).GetValue<string>() ?? string.Empty; // Get value

                            // Store in dictionary
                            if (!string.IsNullOrEmpty(header))
                            {
                                // A column with a blank header is dropped. If two headers share a
                                // name, the later column's value replaces the earlier one.
                                trsValues[header] = cellValue;
                            }
                        }

                        // Convert dictionary to JSON string
                        var trsJson = JsonSerializer.Serialize(trsValues);

                        trsDataList.Add(new FTATRSData
                        {
                            HsCode = cleanHSCode,  // Store cleaned HSCode
                            Description = description,
                            Description_Kh = description_kh,
                            TRSJson = trsJson
                        });
                    }
                }
            }

            return trsDataList;
        }


        /// <summary>
        /// Reads the new code from column 3 and the old code from column 5, and stamps every record
        /// with the given countryId.
        /// </summary>
        public async Task<List<CountryCorrelation>> ParseCorrelationDataAsync(IFormFile excelFile, int countryId)
        {
            var correlationList = new List<CountryCorrelation>();

            if (excelFile.Length > 0)
            {
                using (var stream = new MemoryStream())
                {
                    await excelFile.CopyToAsync(stream);
                    stream.Position = 0;

                    using (var workbook = new XLWorkbook(stream))
                    {
                        var worksheet = workbook.Worksheet(1);
                        var rows = worksheet.RowsUsed().Skip(1); // Skip header row

                        foreach (var row in rows)
                        {
                            // Column 3 = New HS Code, Column 5 = Old HS Code
                            string? newHSCode = row.Cell(3).GetValue<string>(); // "New HS Code" is at index 3
                            string? oldHSCode = row.Cell(5).GetValue<string>(); // "Old HS Code" is at index 5

                            // A row is skipped when either code is blank, so the list can hold
                            // fewer records than the sheet has rows.
                            if (!string.IsNullOrWhiteSpace(newHSCode) && !string.IsNullOrWhiteSpace(oldHSCode))
                            {
                                string cleanNewHSCode = CleanHSCode(newHSCode);
                                string cleanOldHSCode = CleanHSCode(oldHSCode);

                                correlationList.Add(new CountryCorrelation
                                {
                                    CountryId = countryId,
                                    HSCode2022 = cleanNewHSCode,  // Cleaned HSCode for 2022
                                    HSCode2017 = cleanOldHSCode   // Cleaned HSCode for 2017
                                });
                            }
                        }
                    }
                }
            }

            return correlationList;
        }

        // Utility function to remove invalid characters from HSCode
        private string CleanHSCode(string code)
        {
            if (string.IsNullOrWhiteSpace(code))
                return string.Empty;

            // Removes colons, dots and spaces only, so "0101.21:00" becomes "01012100" while
            // letters and other characters are kept. Trim then strips any remaining whitespace
            // such as tabs from the ends.
            return code.Replace(":", "").Replace(".", "").Replace(" ", "").Trim(); 
        }


    }
}
