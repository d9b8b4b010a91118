/*
 * Sends requests to the REST server and turns each reply into either the string in a JSON
 * envelope's result field or an exception. Each of the four public methods passes a fixed HTTP
 * verb to one private worker. The worker builds a fresh handler and client per call and sends the
 * request. It maps well-known error statuses to coded Indonesian messages and unwraps the envelope
 * on success. Every failure reaches the caller as a plain Exception carrying only a message,
 * because both the worker and the wrappers rethrow with the message alone.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Text.Json.Serialization;

using QuaneTor.Models;

namespace QuaneTor.Services;
/// <summary>
/// helpers untuk rest server api
/// </summary>
public class ApiClient
{
    /// <summary>
    /// memproses api request ke server rest api - custom
    /// </summary>
    /// <param name="_apiMethod"></param>
    /// <param name="endpoint"></param>
    /// <param name="_konten"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    private async Task<string> ProsesApi(HttpMethod _apiMethod, string endpoint, Object? _konten = null)
    {
        #region setup connection windows

        // Sets the process-wide protocol list on every call, so it applies to all
        // ServicePointManager-based connections in the app, not only this client.
        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls
            | SecurityProtocolType.Tls11
            | SecurityProtocolType.Tls12
            | SecurityProtocolType.Tls13;

        using HttpClientHandler handler = new HttpClientHandler();

        using HttpClient client = new HttpClient(handler);

        #endregion

        try
        {
            // The server name and endpoint are joined as they are, with no separator added, so one
            // of them must supply the slash: server name S and endpoint "/pasien" give "S/pasien".
            HttpRequestMessage request = new HttpRequestMessage(_apiMethod, $"{App.SQLiteServer.ServerName}{endpoint}");

            // Every verb other than GET gets a JSON body, DELETE included; when the content is
            // null the serializer writes the literal null, so the request still carries a body.
            if (_apiMethod.Method != "GET") 
            {
                var jsonContent = JsonSerializer.Serialize(_konten);
                StringContent content = new StringContent(jsonContent, null, "application/json");
                request.Content = content;
            }

            var response = await client.SendAsync(request);

            // Only the statuses listed below get their own coded message; anything else, success
            // included, falls through to default.
            switch (response.StatusCode)
            {
                case HttpStatusCode.NotFound:
                    throw new Exception("404 - Tidak dapat terhubung dengan server");
                case HttpStatusCode.Forbidden:
                    throw new Exception("403 - Tidak dapat mengakses / memproses data");
                case HttpStatusCode.BadGateway:
                    throw new Exception("502 - Server tidak merespon");
                case HttpStatusCode.BadRequest:
                    throw new Exception("400 - Permintaan anda tidak dapat diproses");
                case HttpStatusCode.NetworkAuthenticationRequired:
                    throw new Exception("511 - Akses jaringan ditolak");
                case HttpStatusCode.Unauthorized:
                    throw new Exception("401 - Anda tidak mempunyai akses");
                case HttpStatusCode.ServiceUnavailable:
                    throw new Exception("503 - Tidak dapat mengolah data");
                case HttpStatusCode.NoContent:
                    throw new Exception("204 - Data yang anda minta tidak ditemukan");
                case HttpStatusCode.InternalServerError:
                    throw new Exception("500 - Tidak mendapat respon dari server");
                default:
                    if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        throw new Exception("");
                    }

                    // Any other non-success status, for example 405, throws HttpRequestException
                    // here, and its message then passes through the catch below.
                    response.EnsureSuccessStatusCode();

                    var data = await response.Content.ReadAsStringAsync();
                    // A success reply must be a MetaData envelope. Its code is compared as the
                    // string "200", separately from the HTTP status, so an HTTP 200 whose envelope
                    // code is "500" still throws with the result text as the message.
                    var ojson = JsonSerializer.Deserialize<MetaData>(data.ToString());
                    if (ojson.code != "200")
                    {
                        throw new Exception(ojson.result.ToString());
                    }

                    var ojson2 = ojson.result.ToString();
                    // An envelope with code "200" but empty result text is still treated as a
                    // failure.
                    if (string.IsNullOrEmpty(ojson2))
                    {
                        throw new Exception("Data not found");
                    }

                    return await Task.FromResult(ojson2);
            }
        }
        catch (Exception ex)
        {
            // Only the message survives; the original exception type and stack are not passed on.
            throw new Exception(ex.Message);
        }
        finally
        {
            client.Dispose();
        }

    }

    /// <summary>
    /// poting data
    /// </summary>
    /// <param name="endpoint"></param>
    /// <param name="kontenData"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public async Task<string> PostDataAsync(string endpoint, Object? kontenData = null)
    {
        try
        {
            return await ProsesApi(HttpMethod.Post, endpoint, kontenData);            
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// update data
    /// </summary>
    /// <param name="endpoint"></param>
    /// <param name="kontenData"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public async Task<string> PutDataAsync(string endpoint, Object kontenData)
    {
        try
        {
            return await ProsesApi(HttpMethod.Put, endpoint, kontenData);
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// hapus data
    /// </summary>
    /// <param name="endpoint"></param>
    /// <param name="kontenData"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public async Task<string> DeleteDataAsync(string endpoint, Object kontenData)
    {
        try
        {
            return await ProsesApi(HttpMethod.Delete, endpoint, kontenData);            
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// get data
    /// </summary>
    /// <param name="endpoint"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public async Task<string> GetDataAsync(string endpoint)
    {
        try
        {
            var hasil = await ProsesApi(HttpMethod.Get, endpoint, null);
            return hasil;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
}
