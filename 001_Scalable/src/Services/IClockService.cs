/*
 * Loads and saves the current date and time asynchronously.
 */
using System;
using System.Threading.Tasks;

namespace Scalable.Services
{
    public interface IClockService
    {
        Task<DateTime> LoadCurrentDateTime();
        Task SaveCurrentDateTime(DateTime current);
    }
}
