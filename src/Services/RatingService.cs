/*
 * Reads and writes RatingModel rows through ApplicationDbContext, without logging. List queries
 * return ratings newest first by Datetime, either all of them or only those for one country.
 * Single-row operations go by primary key and return null or false when the key is missing.
 */
using MIVAZA.Data;
using MIVAZA.Models;
using MIVAZA.Services.Interfaces;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVAZA.Services
{
    public class RatingService : IRatingService
    {
        private readonly ApplicationDbContext _context;

        public RatingService(ApplicationDbContext context)
        {
            _context = context;
        }

        public async Task<IEnumerable<RatingModel>> GetAllAsync()
        {
            return await _context.Ratings.OrderByDescending(r => r.Datetime).ToListAsync();
        }

        public async Task<RatingModel> GetByIdAsync(int id)
        {
            return await _context.Ratings.FindAsync(id);
        }

        /// <summary>
        /// The model is saved exactly as given; unlike UpdateAsync, this method does not set
        /// Datetime.
        /// </summary>
        public async Task<RatingModel> CreateAsync(RatingModel model)
        {
            _context.Ratings.Add(model);
            await _context.SaveChangesAsync();
            return model;
        }

        public async Task<RatingModel> UpdateAsync(int id, RatingModel model)
        {
            var existing = await _context.Ratings.FindAsync(id);
            if (existing == null) return null;

            // CountryId is not copied, so an update cannot move a rating to another country.
            existing.Rate = model.Rate;
            existing.UserId = model.UserId;
            existing.Username = model.Username;
            // Datetime is reset to the current UTC time on every update, which moves the rating to
            // the top of the newest-first lists.
            existing.Datetime = DateTime.UtcNow;

            await _context.SaveChangesAsync();
            return existing;
        }

        public async Task<IEnumerable<RatingModel>> GetByCountryIdAsync(int countryId)
        {
            return await _context.Ratings.Where(r => r.CountryId == countryId).OrderByDescending(r => r.Datetime).ToListAsync();
        }

        public async Task<bool> DeleteAsync(int id)
        {
            var existing = await _context.Ratings.FindAsync(id);
            if (existing == null) return false;

            _context.Ratings.Remove(existing);
            await _context.SaveChangesAsync();
            return true;
        }
    }
}
