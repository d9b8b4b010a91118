/*
 * Fetches article, health-promotion and education lists and details, doctor and clinic lists,
 * categories and contact data from a remote API, all through one ApiClient owned by the instance.
 * Each method follows the same path: build a request (a filter model, a bare list of category
 * strings, or query-string parameters), send it with POST or GET, and deserialize the returned
 * JSON text with System.Text.Json. An empty response or a JSON null yields an empty list or a
 * blank ArtikelKesehatan rather than null. Any exception reaches the caller as a plain Exception
 * that carries only the original message. The client is the only shared state, so the methods can
 * be called in any order.
 */
using QuaneTor.Models;
using System.Text.Json;

namespace QuaneTor.Services
{
    public class ArikelPromosiServices
    {
        /// <summary>
        /// Set once in the constructor and reused by every request method; it is the only state
        /// this class holds.
        /// </summary>
        private readonly ApiClient _client;
        public ArikelPromosiServices()
        {
            // No client is passed in, so each instance of this service builds and keeps its own
            // ApiClient.
            _client = new ApiClient();
        }

        /// <summary>
        /// Posts jmldata and kategori as a DaftarArikelCariModels body and unwraps the
        /// artikel_kesehatan list from the Artikelkesehatanmodels envelope. DaftarArtikel(int,
        /// string), DaftarPromkesHeadline, DaftarPromkes(int, string), DaftarEdukasiHeadline and
        /// Daftaredukasi(int, string) use the same pattern and differ mainly in the endpoint path.
        /// </summary>
        public async Task<List<ArtikelKesehatan>> DaftarArtikelHeadline(int jmldata, string kategori)
        {
            // This starting value is returned unchanged when the body is empty or is the JSON
            // literal null, so in those cases callers get an empty list instead of null.
            var Hasil = new List<ArtikelKesehatan>();
            try
            {
                DaftarArikelCariModels Filter = new()
                {
                    jumlahdata = jmldata,
                    kategori = kategori
                };
                var response = await _client.PostDataAsync("pkrs/artikelheadline", Filter);
                if (!string.IsNullOrEmpty(response))
                {
                    // With default JsonSerializer options, property matching is case-sensitive, so
                    // JSON keys must match the model's names exactly; malformed JSON throws a
                    // JsonException, which the catch block below turns into a plain Exception.
                    var hasil = JsonSerializer.Deserialize<Artikelkesehatanmodels>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil.artikel_kesehatan;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is carried over, so callers receive System.Exception and cannot
                // catch by the original type, such as JsonException, and the original stack trace
                // is not attached to the new exception.
                throw new Exception(ex.Message);
            }
            // Awaiting Task.FromResult completes at once and simply yields Hasil; it adds no
            // asynchronous work.
            return await Task.FromResult(Hasil);
        }

        /// <summary>
        /// Overload that sends the category list object itself as the request body, rather than a
        /// filter model, to the /filter endpoint; no count is passed, so this request places no
        /// limit on how many articles come back.
        /// </summary>
        public async Task<List<ArtikelKesehatan>> DaftarArtikel(List<string> kategori)
        {
            var Hasil = new List<ArtikelKesehatan>();
            try
            {
                var response = await _client.PostDataAsync("pkrs/artikelall/filter", kategori);
                if (!string.IsNullOrEmpty(response))
                {
                    var hasil = JsonSerializer.Deserialize<Artikelkesehatanmodels>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil.artikel_kesehatan;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(Hasil);
        }

        /// <summary>
        /// Same request shape and unwrapping as DaftarArtikelHeadline, sent to the full article
        /// list endpoint instead of the headline one.
        /// </summary>
        public async Task<List<ArtikelKesehatan>> DaftarArtikel(int jmldata, string kategori)
        {
            var Hasil = new List<ArtikelKesehatan>();
            try
            {
                DaftarArikelCariModels Filter = new()
                {
                    jumlahdata = jmldata,
                    kategori = kategori
                };
                var response = await _client.PostDataAsync("pkrs/artikelall", Filter);
                if (!string.IsNullOrEmpty(response))
                {
                    var hasil = JsonSerializer.Deserialize<Artikelkesehatanmodels>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil.artikel_kesehatan;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(Hasil);
        }

        /// <summary>
        /// Looks up one item by id and category and deserializes the response directly as
        /// ArtikelKesehatan, not through the list envelope.
        /// </summary>
        public async Task<ArtikelKesehatan> Detailartikel(string _idartikel, string kategori)
        {
            // A new default ArtikelKesehatan is returned when the body is empty or null, so a
            // missing item shows up as an object with default fields; callers should check its
            // fields rather than test for null.
            var Hasil = new ArtikelKesehatan();
            try
            {
                DetailArikelPreviewModels Filter = new()
                {
                    idartikel = _idartikel,
                    kategori = kategori
                };
                var response = await _client.PostDataAsync("pkrs/detailartikelbyid", Filter);
                if (!string.IsNullOrEmpty(response))
                {
                    var hasil = JsonSerializer.Deserialize<ArtikelKesehatan>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(Hasil);
        }

        /// <summary>
        /// Headline list for promotion content, built and unwrapped exactly like
        /// DaftarArtikelHeadline with a different endpoint.
        /// </summary>
        public async Task<List<ArtikelKesehatan>> DaftarPromkesHeadline(int jmldata, string kategori)
        {
            var Hasil = new List<ArtikelKesehatan>();
            try
            {
                DaftarArikelCariModels Filter = new()
                {
                    jumlahdata = jmldata,
                    kategori = kategori
                };
                var response = await _client.PostDataAsync("pkrs/promkesheadline", Filter);
                if (!string.IsNullOrEmpty(response))
                {
                    var hasil = JsonSerializer.Deserialize<Artikelkesehatanmodels>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil.artikel_kesehatan;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(Hasil);
        }

        /// <summary>
        /// Promotion list by count and category; same filter model and envelope as the article list
        /// methods.
        /// </summary>
        public async Task<List<ArtikelKesehatan>> DaftarPromkes(int jmldata, string kategori)
        {
            var Hasil = new List<ArtikelKesehatan>();
            try
            {
                DaftarArikelCariModels Filter = new()
                {
                    jumlahdata = jmldata,
                    kategori = kategori
                };
                var response = await _client.PostDataAsync("pkrs/promkes", Filter);
                if (!string.IsNullOrEmpty(response))
                {
                    var hasil = JsonSerializer.Deserialize<Artikelkesehatanmodels>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil.artikel_kesehatan;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(Hasil);
        }

        /// <summary>
        /// Promotion counterpart of DaftarArtikel(List&lt;string&gt;): the category list itself is
        /// the body, and no count is sent.
        /// </summary>
        public async Task<List<ArtikelKesehatan>> DaftarPromkes(List<string> kategori)
        {
            var Hasil = new List<ArtikelKesehatan>();
            try
            {
                var response = await _client.PostDataAsync("pkrs/promkes/filter", kategori);
                if (!string.IsNullOrEmpty(response))
                {
                    var hasil = JsonSerializer.Deserialize<Artikelkesehatanmodels>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil.artikel_kesehatan;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(Hasil);
        }

        /// <summary>
        /// Same as Detailartikel but against the promotion detail endpoint; the result uses the
        /// same ArtikelKesehatan model.
        /// </summary>
        public async Task<ArtikelKesehatan> DetailPromkes(string _idartikel, string kategori)
        {
            var Hasil = new ArtikelKesehatan();
            try
            {
                DetailArikelPreviewModels Filter = new()
                {
                    idartikel = _idartikel,
                    kategori = kategori
                };
                var response = await _client.PostDataAsync("pkrs/detailpromkes", Filter);
                if (!string.IsNullOrEmpty(response))
                {
                    var hasil = JsonSerializer.Deserialize<ArtikelKesehatan>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(Hasil);
        }

        /// <summary>
        /// Education headline list, built and unwrapped like the other headline methods.
        /// </summary>
        public async Task<List<ArtikelKesehatan>> DaftarEdukasiHeadline(int jmldata, string kategori)
        {
            var Hasil = new List<ArtikelKesehatan>();
            try
            {
                DaftarArikelCariModels Filter = new()
                {
                    jumlahdata = jmldata,
                    kategori = kategori
                };
                var response = await _client.PostDataAsync("pkrs/edukasikesehatanheadline", Filter);
                if (!string.IsNullOrEmpty(response))
                {
                    var hasil = JsonSerializer.Deserialize<Artikelkesehatanmodels>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil.artikel_kesehatan;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(Hasil);
        }
        public async Task<List<ArtikelKesehatan>> Daftaredukasi(int jmldata, string kategori)
        {
            var Hasil = new List<ArtikelKesehatan>();
            try
            {
                // Only this request sets main_tag, here to an empty string; every other
                // DaftarArikelCariModels request in this class leaves it at the model's default.
                DaftarArikelCariModels Filter = new()
                {
                    jumlahdata = jmldata,
                    kategori = kategori,
                    main_tag=String.Empty
                };
                var response = await _client.PostDataAsync("pkrs/edukasikesehatan", Filter);
                if (!string.IsNullOrEmpty(response))
                {
                    var hasil = JsonSerializer.Deserialize<Artikelkesehatanmodels>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil.artikel_kesehatan;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(Hasil);
        }

        /// <summary>
        /// Education counterpart of the list-of-categories overloads: the list is the body, and no
        /// count is passed.
        /// </summary>
        public async Task<List<ArtikelKesehatan>> Daftaredukasi(List<string> kategori)
        {
            var Hasil = new List<ArtikelKesehatan>();
            try
            {
                var response = await _client.PostDataAsync("pkrs/edukasikesehatan/filter", kategori);
                if (!string.IsNullOrEmpty(response))
                {
                    var hasil = JsonSerializer.Deserialize<Artikelkesehatanmodels>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil.artikel_kesehatan;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(Hasil);
        }

        /// <summary>
        /// Education detail lookup; it returns a default ArtikelKesehatan when nothing usable comes
        /// back, like the other detail methods.
        /// </summary>
        public async Task<ArtikelKesehatan> Detailedukasi(string _idartikel, string kategori)
        {
            var Hasil = new ArtikelKesehatan();
            try
            {
                DetailArikelPreviewModels Filter = new()
                {
                    idartikel = _idartikel,
                    kategori = kategori
                };
                var response = await _client.PostDataAsync("pkrs/detailedukasikesehatan", Filter);
                if (!string.IsNullOrEmpty(response))
                {
                    var hasil = JsonSerializer.Deserialize<ArtikelKesehatan>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(Hasil);
        }

        /// <summary>
        /// Paging goes in the query string: page 2 with takedata 10 requests
        /// pkrs/daftarpoli?page=2&amp;takedata=10; integers need no escaping.
        /// </summary>
        public async Task<List<PolidokterCareModels>> Daftarpolicare(int page, int takedata)
        {
            var Hasil = new List<PolidokterCareModels>();
            try
            {
                var response = await _client.GetDataAsync($"pkrs/daftarpoli?page={page}&takedata={takedata}");
                if (!string.IsNullOrEmpty(response))
                {
                    // These GET endpoints return a bare JSON array, so the list type is
                    // deserialized directly and there is no envelope to unwrap.
                    var hasil = JsonSerializer.Deserialize<List<PolidokterCareModels>>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(Hasil);
        }
        /// <summary>
        /// Fetches the whole doctor list in one request, with no paging or filter.
        /// </summary>
        public async Task<List<DokterCareModels>> Daftardoktercareall()
        {
            var Hasil = new List<DokterCareModels>();
            try
            {
                var response = await _client.GetDataAsync($"pkrs/daftardokter/all");
                if (!string.IsNullOrEmpty(response))
                {
                    var hasil = JsonSerializer.Deserialize<List<DokterCareModels>>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(Hasil);
        }

        /// <summary>
        /// search is URL-encoded into the query string, so characters such as &amp;, # and + reach the server as typed.
        /// </summary>
        public async Task<List<DokterCareModels>> Daftardoktercarebynameid(string search)
        {
            var Hasil = new List<DokterCareModels>();
            try
            {
                // A null search makes Uri.EscapeDataString throw ArgumentNullException, which the
                // catch block rethrows to the caller as a plain Exception.
                var response = await _client.GetDataAsync($"pkrs/daftardokterbyname?param={Uri.EscapeDataString(search)}");
                if (!string.IsNullOrEmpty(response))
                {
                    var hasil = JsonSerializer.Deserialize<List<DokterCareModels>>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(Hasil);
        }
        /// <summary>
        /// search is URL-encoded into the query string, so characters such as &amp;, # and + reach the server as typed.
        /// </summary>
        public async Task<List<DokterCareModels>> Daftardoktercarebypoli(string search)
        {
            var Hasil = new List<DokterCareModels>();
            try
            {
                // For example, the search text "Anak & Remaja" is sent as
                // param=Anak%20%26%20Remaja.
                var response = await _client.GetDataAsync($"pkrs/daftardokterbypoli?param={Uri.EscapeDataString(search)}");
                if (!string.IsNullOrEmpty(response))
                {
                    var hasil = JsonSerializer.Deserialize<List<DokterCareModels>>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(Hasil);
        }
        /// <summary>
        /// Fetches every category in one request; Kategoriedukasi and Kategoripromosi call narrower
        /// endpoints and add a takedata value.
        /// </summary>
        public async Task<List<KategoriberitapromkesModels>> Kategoriartikelall()
        {
            var Hasil = new List<KategoriberitapromkesModels>();
            try
            {
                var response = await _client.GetDataAsync($"pkrs/masterkategori");
                if (!string.IsNullOrEmpty(response))
                {
                    var hasil = JsonSerializer.Deserialize<List<KategoriberitapromkesModels>>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(Hasil);
        }
        /// <summary>
        /// takeData defaults to 0 and is always sent, so a call with no argument requests
        /// pkrs/masterkategori/edukasi?takedata=0; the server decides what 0 means.
        /// </summary>
        public async Task<List<KategoriberitapromkesModels>> Kategoriedukasi(int takeData=0)
        {
            var Hasil = new List<KategoriberitapromkesModels>();
            try
            {
                var response = await _client.GetDataAsync($"pkrs/masterkategori/edukasi?takedata={takeData}");
                if (!string.IsNullOrEmpty(response))
                {
                    var hasil = JsonSerializer.Deserialize<List<KategoriberitapromkesModels>>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(Hasil);
        }
        /// <summary>
        /// Same as Kategoriedukasi but for promotion categories, including the takedata=0 default.
        /// </summary>
        public async Task<List<KategoriberitapromkesModels>> Kategoripromosi(int takeData = 0)
        {
            var Hasil = new List<KategoriberitapromkesModels>();
            try
            {
                var response = await _client.GetDataAsync($"pkrs/masterkategori/promkes?takedata={takeData}");
                if (!string.IsNullOrEmpty(response))
                {
                    var hasil = JsonSerializer.Deserialize<List<KategoriberitapromkesModels>>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(Hasil);
        }

        /// <summary>
        /// Returns the schedule entries for one doctor as a list of DetailDokterCareModels.
        /// </summary>
        public async Task<List<DetailDokterCareModels>> Detailjadwaldokterbyid(string iddokter)
        {
            var Hasil = new List<DetailDokterCareModels>();
            try
            {
                var response = await _client.GetDataAsync($"pkrs/detailjadwaldokter?param={iddokter}");
                if (!string.IsNullOrEmpty(response))
                {
                    var hasil = JsonSerializer.Deserialize<List<DetailDokterCareModels>>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(Hasil);
        }
        /// <summary>
        /// Takes no parameters and returns the contact entries as a list.
        /// </summary>
        public async Task<List<KontakfaskesModels>> Kontakfaskes()
        {
            var Hasil = new List<KontakfaskesModels>();
            try
            {
                var response = await _client.GetDataAsync($"pkrs/infokontak");
                if (!string.IsNullOrEmpty(response))
                {
                    var hasil = JsonSerializer.Deserialize<List<KontakfaskesModels>>(response);
                    if (hasil is not null)
                    {
                        Hasil = hasil;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(Hasil);
        }
    }
}
