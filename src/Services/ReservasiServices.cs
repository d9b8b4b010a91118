/*
 * API service for the reservation, reporting and monitoring screens. Most methods make one call
 * through the shared ApiClient and treat a null or empty reply as "nothing returned", keeping a
 * default result; otherwise they deserialize or post-process the text with System.Text.Json. In
 * most methods, failures are rethrown as a plain Exception that carries only the original message,
 * so callers lose the original exception type. CekVersiAplikasi combines the bypass check, a
 * version comparison and two setting lookups, and it updates the shared General flags.
 * UploadDokumenZi sends its requests through its own HttpClient, built against the server address
 * taken from App.SQLiteServer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using QuaneTor.Helpers;
using QuaneTor.Models;
using QuaneTor.Pages;

namespace QuaneTor.Services
{
    /// <summary>
    /// Class ini merupakan servis dari HTTPClientHandler yang dipakai untuk layanan API ke server
    /// </summary>
    public class ReservasiServices
    {
        /// <summary>
        /// Created once per service instance and used for every endpoint call except the file
        /// uploads.
        /// </summary>
        private readonly ApiClient _client;

        public ReservasiServices()
        {
            _client = new ApiClient();
        }

        /// <summary>
        /// Method ini bertugas untuk mengecek versi aplikasi
        /// </summary>
        public async Task<bool> CekVersiAplikasi(ContentPage sourcePage)
        {
            // The result becomes true when the page's ClassId may bypass the update, or when the
            // server's version text equals AppInfo.VersionString. A mismatch or an empty reply
            // leaves it false.
            var hasil = false;
            try
            {
                var bypass = false;
                // A page without a ClassId skips the bypass lookup and always goes through the
                // version comparison.
                if (sourcePage.ClassId != null)
                {
                    if (await CekAllowByPassUpdate(sourcePage.ClassId))
                    {
                        hasil = true;
                        bypass = true;
                    }
                }

                if (!bypass)
                {
                    // The reply is compared by exact string equality. For example, 1.2 against an
                    // installed 1.2.0 counts as a mismatch, and there is no ordering, so an older
                    // server value also takes the update path.
                    var json = await _client.PostDataAsync("CekVersiAplikasi?PrefixAplikasi=VersiRegisOnline", null);
                    if (!string.IsNullOrEmpty(json))
                    {
                        json = json!;
                        var currentversionData = AppInfo.VersionString;

                        if (json != currentversionData)
                        {
                            // The flag is set on both branches so other code can read the latest
                            // outcome; an empty reply leaves it untouched.
                            General.IsVersiAplikasiSesuai = false;

                            // The update page appears only after the first run. FirstLoadApp is
                            // cleared at the end of each run that does not throw, so on the very
                            // first call a mismatch only sets the flag.
                            if (!General.FirstLoadApp)
                            {
                                // The store link and the info text are both server settings. They
                                // are passed to UpdateAppPage exactly as returned, including when
                                // they are empty.
                                var urlstore = await _client.PostDataAsync(
                                    "GetSettingValue?prefix=UrlAplikasiRoStoreAndroid", null);
                                var info =
                                     await _client.PostDataAsync(
                                        "GetSettingValue?prefix=infoapptidaksesuairegonline",
                                         null);
                                await sourcePage.Navigation.PushModalAsync(new UpdateAppPage(info, urlstore));
                            }
                        }
                        else
                        {
                            hasil = true;
                            General.IsVersiAplikasiSesuai = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from the bypass lookup or the modal push, ends up
                // here; FirstLoadApp then keeps its current value.
                throw new Exception(ex.Message);
            }

            General.FirstLoadApp = false;
            // Awaiting Task.FromResult just yields hasil; the same pattern ends most methods here.
            return await Task.FromResult(hasil);
        }


        /// <summary>
        /// Method ini bertugas secagai by pass update
        /// </summary>
        public async Task<bool> CekAllowByPassUpdate(string prefix)
        {
            // The page's ClassId is sent as the prefix. Bypass is allowed only when the reply,
            // lowercased, is exactly false: for example False gives true, while true or 1.0.0
            // gives false. An empty reply also gives false.
            var hasil = false;
            try
            {
                var json = await _client.PostDataAsync("CekVersiAplikasi?PrefixAplikasi=" + prefix, null);
                if (!string.IsNullOrEmpty(json))
                {
                    hasil = json!.ToLower() == "false" ? true : false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return await Task.FromResult(hasil);
        }

        /// <summary>
        /// Method ini bertugas untuk menampilkan list menu utama beranda mobile
        /// </summary>
        public async Task<List<MenuBerandaMobileModels>> MenuUtamaBeranda()
        {
            // An empty reply returns an empty list. A reply of JSON null deserializes to null,
            // which makes AddRange throw, so the caller receives a wrapped Exception.
            var lstitem = new List<MenuBerandaMobileModels>();
            try
            {
                var json = await _client.GetDataAsync("LamanUtamaMobile");
                if (!string.IsNullOrEmpty(json))
                {
                    json = json!;
                    lstitem.AddRange(System.Text.Json.JsonSerializer.Deserialize<List<MenuBerandaMobileModels>>(json));
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            return await Task.FromResult(lstitem);
        }

        /// <summary>
        /// Menampilkan daftar informasi menu didalam fitur pendaftaran
        /// </summary>
        public async Task<List<PembayaranPasienModels>> DaftarMenuUtama()
        {
            // Each item's button title is built after DataPasienHelpers.CapitalizeFirstChar has
            // rewritten namaMenu, so the title contains the rewritten name.
            var hasil_akhir = new List<PembayaranPasienModels>();
            try
            {
                var json = await _client.GetDataAsync($"MenuUtama");

                if (!String.IsNullOrEmpty(json))
                {
                    json = json!;
                    var hasil = System.Text.Json.JsonSerializer.Deserialize<List<PembayaranPasienModels>>(json);
                    // A reply of JSON null deserializes to null, and this loop then throws; the
                    // catch below rethrows it.
                    foreach (var item in hasil)
                    {
                        item.namaMenu = DataPasienHelpers.CapitalizeFirstChar(item.namaMenu);
                        item.tombolTitle = $"Pendaftaran Pasien {item.namaMenu}";
                        hasil_akhir.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return await Task.FromResult(hasil_akhir);
        }

        /// <summary>
        /// Menampilkan daftar informasi menu didalam fitur pelaporan
        /// </summary>
        public async Task<List<DaftraPelaporanModels>> DaftarMenuPelaporan()
        {
            // Same processing as DaftarMenuUtama, except that titles are Laporkan followed by the
            // rewritten menu name.
            var hasil_akhir = new List<DaftraPelaporanModels>();
            try
            {
                var json = await _client.GetDataAsync($"MenuUtamaPelaporan");

                if (!String.IsNullOrEmpty(json))
                {
                    json = json!;
                    var hasil = System.Text.Json.JsonSerializer.Deserialize<List<DaftraPelaporanModels>>(json);
                    foreach (var item in hasil)
                    {
                        item.namaMenu = DataPasienHelpers.CapitalizeFirstChar(item.namaMenu);
                        item.tombolTitle = $"Laporkan {item.namaMenu}";
                        hasil_akhir.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return await Task.FromResult(hasil_akhir);
        }

        /// <summary>
        /// Method ini bertugas untuk mengambil informasi headline di berenda
        /// </summary>
        public async Task<List<PengumumanModels>> InformasiHeadline()
        {
            // The empty default list is replaced by whatever is deserialized, so a JSON null reply
            // makes the method return null instead of an empty list.
            var hasil = new List<PengumumanModels>();
            try
            {
                var json = await _client.GetDataAsync($"Pengumuman");
                if (!string.IsNullOrEmpty(json))
                {
                    hasil = System.Text.Json.JsonSerializer.Deserialize<List<PengumumanModels>>(json);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return await Task.FromResult(hasil);
        }

        /// <summary>
        /// Dapatkan daftar loket yang berisi informasi jumlah
        /// antrean yang aktif dan letak ruangan
        /// </summary>
        public async Task<List<LoketModels>> DaftarLoket()
        {
            // Unlike the menu methods, this one checks for a null deserialization, so a JSON null
            // reply returns null without throwing.
            var hasil = new List<LoketModels>();
            try
            {
                var json = await _client.GetDataAsync($"DaftarLoket");

                if (!string.IsNullOrEmpty(json))
                {
                    hasil = System.Text.Json.JsonSerializer.Deserialize<List<LoketModels>>(json);
                    if (hasil != null)
                    {
                        foreach (var item in hasil)
                        {
                            // Every counter's kdAntrean is overwritten with the same fixed value,
                            // discarding whatever the server sent.
                            item.kdAntrean = "#212121";

                            // Removes every case-sensitive occurrence of Antrean and trims the
                            // result, so Antrean Poli A becomes Poli A. A null namaAntrean throws
                            // here and fails the whole call.
                            item.namaAntrean = item.namaAntrean.Replace("Antrean", "").Trim();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return await Task.FromResult(hasil);
        }

        /// <summary>
        /// Dapatkan monitoring berdasarkan nama gedung dan nama letak ruangan
        /// </summary>
        public async Task<List<MonitoringAntreanModels>> MonitoringAntrian(string gedung)
        {
            // The building name goes into the param query value exactly as passed in.
            var hasil = new List<MonitoringAntreanModels>();
            try
            {
                var json = await _client.GetDataAsync($"MonitoringAntrian?param={gedung}");

                if (!string.IsNullOrEmpty(json))
                {
                    hasil = System.Text.Json.JsonSerializer.Deserialize<List<MonitoringAntreanModels>>(json);
                    // Each noAntrian is split at its colons. For example, Loket 1:A012 gives title
                    // Loket 1 and noAntrian A012, and text after a second colon is dropped. A
                    // value without a colon makes index 1 throw, which aborts the whole list; a
                    // JSON null reply also throws here.
                    foreach (var item in hasil)
                    {
                        item.title = item.noAntrian.Split(':')[0];
                        item.noAntrian = item.noAntrian.Split(':')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return await Task.FromResult(hasil);
        }

        /// <summary>
        /// Dapatkan daftar Kelas pelayanan
        /// </summary>
        public async Task<List<DetailJenisJasaPelayananModels>> Kelas()
        {
            // Like InformasiHeadline, an empty reply gives an empty list and a JSON null reply
            // gives null.
            var hasil = new List<DetailJenisJasaPelayananModels>();
            try
            {
                var json = await _client.GetDataAsync($"Kelas");

                if (!string.IsNullOrEmpty(json))
                {
                    hasil = System.Text.Json.JsonSerializer.Deserialize<List<DetailJenisJasaPelayananModels>>(json);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return await Task.FromResult(hasil);
        }

        /// <summary>
        /// The declared return type is IEnumerable, but the deserialized List is returned. Empty
        /// and JSON null replies are handled the same way as in Kelas.
        /// </summary>
        public async Task<IEnumerable<PenjaminPasienOutput>> PenjaminKelompokPasien()
        {
            var hasil = new List<PenjaminPasienOutput>();
            try
            {
                var json = await _client.GetDataAsync($"PenjaminKelompokPasien");

                if (!string.IsNullOrEmpty(json))
                {
                    hasil = System.Text.Json.JsonSerializer.Deserialize<List<PenjaminPasienOutput>>(json);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(hasil);
        }

        /// <summary>
        /// The service-class code is sent as KdDetailJenisJasaPelayanan, so the rooms returned
        /// depend on the class chosen before.
        /// </summary>
        public async Task<List<RuanganModels>> Ruangan(string kdKelasPelayanan)
        {
            var hasil = new List<RuanganModels>();
            try
            {
                var json = await _client.GetDataAsync($"Ruangan?KdDetailJenisJasaPelayanan={kdKelasPelayanan}");

                if (!string.IsNullOrEmpty(json))
                {
                    hasil = System.Text.Json.JsonSerializer.Deserialize<List<RuanganModels>>(json);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return await Task.FromResult(hasil);
        }

        /// <summary>
        /// Konfirmasi bukti reservasi dan dikirim ke email
        /// </summary>
        public async Task<string> KirimBuktiReservasi(string _kodebook)
        {
            // Uses a GET with the booking code in the query and returns the reply text unchanged,
            // or an empty string when nothing comes back.
            var hasil = "";
            try
            {
                var json = await _client.GetDataAsync($"Email?kodeBooking={_kodebook}");

                if (!string.IsNullOrEmpty(json))
                {
                    hasil = json;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            return await Task.FromResult(hasil);
        }

        /// <summary>
        /// The input object is posted as the request body; the method returns the raw reply text,
        /// or an empty string for an empty reply.
        /// </summary>
        public async Task<string> GenerateUrlBuktiReservasi(GenerateURLInput context)
        {
            var hasil = "";
            try
            {
                var json = await _client.PostDataAsync("GenerateURI", context);

                if (!string.IsNullOrEmpty(json))
                {
                    hasil = json;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            return await Task.FromResult(hasil);
        }

        public async Task<CheckRegistrasiOutput> CekDataPasien(CheckRegistrasiInput param)
        {
            var hasil = new CheckRegistrasiOutput();
            try
            {
                var json = await _client.PostDataAsync("CheckRegistrasi", param);
                // An empty reply keeps the default output instead of reaching the deserializer.
                if (!string.IsNullOrEmpty(json))
                {
                    // A reply of JSON null deserializes to null and replaces the default output.
                    hasil = System.Text.Json.JsonSerializer.Deserialize<CheckRegistrasiOutput>(json);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return await Task.FromResult(hasil);
        }

        public async Task<string> CekHariLibur(DateTime tanggal)
        {
            var hasil = "";
            try
            {
                // The date is formatted as a four-digit year, two-digit month and two-digit day
                // separated by hyphens, and sent as TglReservasi.
                var getHttpClient = await _client.PostDataAsync($"CekHariLibur?TglReservasi={tanggal:yyyy-MM-dd}", null);
                if (!string.IsNullOrEmpty(getHttpClient))
                {
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return await Task.FromResult(hasil);
        }

        public async Task<RegistrasiOutput> RegistrasiPasien(RegistrasiPasienModels param)
        {
            // Same pattern as CekDataPasien: the default output for an empty reply, otherwise the
            // deserialized result, which is null for JSON null.
            var hasil = new RegistrasiOutput();
            try
            {
                var json = await _client.PostDataAsync($"Registrasi", param);
                if (!string.IsNullOrEmpty(json))
                {
                    hasil = System.Text.Json.JsonSerializer.Deserialize<RegistrasiOutput>(json);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return await Task.FromResult(hasil);
        }

        /// <summary>
        /// device is used directly as the setting prefix, so the caller chooses which setting is
        /// read. This method reads GetSettingValue with a GET, while the version check and the
        /// file-size lookup post to it.
        /// </summary>
        public async Task<string> UrlAppStore(string device)
        {
            var hasil = "";
            try
            {
                var json = await _client.GetDataAsync($"GetSettingValue?prefix={device}");

                if (!string.IsNullOrEmpty(json))
                {
                    hasil = json;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            return await Task.FromResult(hasil);
        }
        
        #region WB
        /// <summary>
        /// The date text goes into the query exactly as typed, and the method returns the server's
        /// reply text, or an empty string.
        /// </summary>
        public async Task<string> CekFormatInputTanggal(string tanggalan)
        {
            var hasil = "";
            try
            {
                var json = await _client.GetDataAsync($"CekFormatInputTanggal?tanggal={tanggalan}");
                if (!string.IsNullOrEmpty(json))
                {
                    hasil = json;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            return await Task.FromResult(hasil);
        }
        
        /// <summary>
        /// Posts to the same endpoint as simpanPengaduan, but returns the reply text instead of a
        /// flag and wraps failures.
        /// </summary>
        public async Task<string> KirimLaporanZi(PelaporanZiModels param)
        {
            var hasil = "";
            try
            {
                var json = await _client.PostDataAsync($"wbbm/SimpanLaporan", param);
                if (!string.IsNullOrEmpty(json))
                {
                    hasil = json;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            return await Task.FromResult(hasil);
        }

        /// <summary>
        /// Menyimpan pengaduan (dipakai UploadDanSimpan); true bila server membalas.
        /// </summary>
        public async Task<bool> simpanPengaduan(object param)
        {
            // There is no try/catch here, so exceptions from ApiClient reach the caller with their
            // original type.
            var json = await _client.PostDataAsync($"wbbm/SimpanLaporan", param);
            return !string.IsNullOrEmpty(json);
        }

        public async Task<bool> UploadDokumenZi(List<BerkasPendukungModelsFull> sources, string _noaduan)
        {
            // Uploads each supporting file as multipart form data to the UnggahDokumen endpoint of
            // the server held in App.SQLiteServer, with the file name and complaint number passed
            // in the query string.
            var hasil = false;
            try
            {
                // Counts only the files the server accepted, for the comparison with sources.Count
                // after the loop.
                var counterKirim = 0;
                // Files are sent one at a time, each in its own request; a transport failure on
                // any file throws and stops the remaining uploads.
                foreach (var fileItem in sources)
                {
                    using var content = new MultipartFormDataContent();
                    // filenya.url is opened as a local file path, so a missing or locked file
                    // makes FileStream throw and aborts the remaining uploads.
                    var fileNames = fileItem.filenya.url;
                    var jsonConv = new Dictionary<string, string>();
                    HttpContent fileStreamContent;
                    FormUrlEncodedContent fileName;
                    // jsonConv stays empty, so this adds an empty form-encoded part named
                    // pelaporan ahead of the file part, which has the same name.
                    fileName = new FormUrlEncodedContent((IEnumerable<KeyValuePair<string, string?>>)jsonConv);
                    
                    content.Add(fileName, "pelaporan");
                    var stream = new FileStream(fileNames, FileMode.Open);
                    fileStreamContent = new StreamContent(stream);
                    // The declared file name of the part is the fixed text pelaporan; the real
                    // name travels only in the fileName query parameter.
                    fileStreamContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                    {
                        Name = "pelaporan", FileName = "pelaporan"
                    };
                    content.Add(fileStreamContent, "pelaporan");
                    // A fresh HttpClient is built for each file instead of going through _client.
                    using var httpClient = new HttpClient();
                    // Both query values are escaped with Uri.EscapeDataString; for example,
                    // laporan 1.pdf becomes laporan%201.pdf. If ServerName is empty, the URL is
                    // relative, and PostAsync on a client without a base address throws.
                    var urlnya = $"{App.SQLiteServer.ServerName}wbbm/UnggahDokumen?folderName=Pelaporan&fileName={Uri.EscapeDataString(fileItem.filename)}&_noaduan={Uri.EscapeDataString(_noaduan)}";
                    var response = await httpClient.PostAsync(urlnya, content);
                    // The body is parsed only when the status is a success. A success response
                    // whose body is not a MetaData JSON object makes Deserialize throw, which ends
                    // all remaining uploads.
                    var balasan = await response.Content.ReadAsStringAsync();
                    httpClient.Dispose();
                    // A file counts as sent only when the server answers with a success status and,
                    // as ApiClient reads it, the envelope code "200".
                    if (response.IsSuccessStatusCode && JsonSerializer.Deserialize<MetaData>(balasan)?.code == "200")
                    {
                        counterKirim++;
                    }
                        
                    stream.Dispose();
                }
                // True only when every file was accepted; an empty list also returns true.
                if (sources.Count == counterKirim)
                {
                    hasil = true;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            return hasil;
        }

        public async Task<bool> KirimEmailLaporanZi(string _nolaporan)
        {
            // The result is true only for the exact reply OK. Any other non-empty reply throws
            // with a message asking the user to check the email address, and the catch keeps that
            // message. An empty reply returns false without throwing.
            var hasil = false;
            try
            {
                var json = await _client.PostDataAsync($"wbbm/KirimEmailBuktiLaporan", new KirimEmailZi
                {
                    nolaporan = _nolaporan
                });
                if (!string.IsNullOrEmpty(json))
                {
                    if (json == "OK")
                    {
                        hasil = true;
                    }
                    else
                    {
                        throw new Exception("Gagal mengirim email, harap pastikan email yang anda masukkan sudah sesuai");
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            return hasil;
        }
        
        public async Task<Dictionary<string, long>> GetMaxFileSizeInfo()
        {
            // Up to three keys are filled: dokumen, gambar and video. Each is added only when its
            // setting reply is non-empty, so callers must handle missing keys.
            var hasil = new Dictionary<string, long>();
            try
            {
                var json = await _client.PostDataAsync($"GetSettingValue?prefix=maxfilesizdoc_zi", null);
                if (!string.IsNullOrEmpty(json))
                {
                    // Convert.ToInt64 parses with the current culture. A reply of 2048 gives 2048,
                    // but a non-numeric reply throws FormatException, and any limits already read
                    // are lost.
                    hasil.Add("dokumen", Convert.ToInt64(json));
                }
                
                var json1 = await _client.PostDataAsync($"GetSettingValue?prefix=maxfilesizegambar_zi", null);
                if (!string.IsNullOrEmpty(json1))
                {
                    hasil.Add("gambar", Convert.ToInt64(json1));
                }
                
                var json2 = await _client.PostDataAsync($"GetSettingValue?prefix=maxfilesizevideo_zi", null);
                if (!string.IsNullOrEmpty(json2))
                {
                    hasil.Add("video", Convert.ToInt64(json2));
                }
                

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            return await Task.FromResult(hasil);
        }
        
        #endregion

        #region Aplicare
        public async Task<List<Infobedmonitoringmodels>> Listinfobed()
        {
            // Bed information comes from the aplicare endpoint. An empty reply gives an empty list
            // and a JSON null reply gives null.
            var hasil = new List<Infobedmonitoringmodels>();
            try
            {
                var json = await _client.GetDataAsync($"aplicare/infobed");
                if (!string.IsNullOrEmpty(json))
                {
                    hasil = System.Text.Json.JsonSerializer.Deserialize<List<Infobedmonitoringmodels>>(json);
                }

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return await Task.FromResult(hasil);
        }

        #endregion

    }
}
