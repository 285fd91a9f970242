/*
 * Declares a REST client set up by address, token, device id, timeout and security flag, with
 * generic GET, PUT, POST and DELETE calls addressed by a request string.
 */
using System.Threading.Tasks;

namespace Scalable.Drivers
{
    public interface IRestClient
    {
        string Address { get; set; }
        AccessToken Token { get; set; }
        string DeviceId { get; set; }
        double Timeout { get; set; }
        bool IsSecure { get; set; }

        Task<Option<TResult>> GetAsync<TResult>(string requestString);
        /// <summary>
        /// Returns a Result whose failure side is a string, where GetAsync returns only an Option.
        /// </summary>
        Task<Result<TPass, string>> GetOrFailAsync<TPass>(string requestString);
        Task<Option<Unit>> PutAsync<TBody>(string requestString, TBody body);
        Task<Option<TResult>> PutAsync<TBody, TResult>(string requestString, TBody body);
        Task<Option<Unit>> PostAsync<TBody>(string requestString, TBody body);
        Task<Option<TResult>> PostAsync<TBody, TResult>(string requestString, TBody body);
        Task DeleteAsync(string requestString);

        Task Disconnect();
    }
}
