/*
 * Wraps AWS SDK S3 calls in static methods that take a ConfigS3 holding credentials, bucket and
 * region, and build a new client per call. Most methods report failure by returning false or null,
 * and many leave the message in the shared UltimoError, so it must be read right after a failed
 * call. Folder-taking overloads join folder and name with "/", and the upload ones first run
 * CreateFoldersAsync, which writes a zero-byte key ending in "/" when nothing exists under that
 * prefix. Uploads set a public-read ACL, and several return or report a virtual-hosted URL built
 * from bucket, region and escaped key.
 */
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using Amazon.Runtime;
using Amazon.Runtime.Internal;
using Amazon.Runtime.Internal.Util;
using System.Net.Http;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using System.Net;
using AmazonApiHelper.Clases;

namespace AmazonApiHelper
{
    public static class S3Helper
    {
        /// <summary>
        /// Shared by every method and thread, and each failure overwrites it. Only
        /// CreateFoldersAsync resets it (to null), so a message from an earlier failure can remain
        /// after later successes.
        /// </summary>
        public static string UltimoError = string.Empty;
        /// <summary>
        /// Builds the key as folder + "/" + name, e.g. "docs" and "a.pdf" give "docs/a.pdf"; a
        /// folder already ending in "/" gives "docs//a.pdf", which is a different key.
        /// </summary>
        public static async Task<bool> DescargarArchivoAsync(ConfigS3 config, string nombreCarpeta, string nombreArchivoS3, string nombreArchivoDestino, Action<int> onNotificarProgreso = null, Action<long, long> onBytesTransferidos = null)
        {
            return await DescargarArchivoAsync(config,
                                        (nombreCarpeta + "/" + nombreArchivoS3),
                                        nombreArchivoDestino,
                                        onNotificarProgreso,
                                        onBytesTransferidos);
        }
        /// <summary>
        /// Downloads the object to a local file through TransferUtility, which writes it at
        /// FilePath. Any exception, from S3 or elsewhere, is stored in UltimoError and turned into
        /// false.
        /// </summary>
        public static async Task<bool> DescargarArchivoAsync(ConfigS3 config, string nombreArchivoS3, string nombreArchivoDestino, Action<int> onNotificarProgreso = null, Action<long, long> onBytesTransferidos = null)
        {

            try
            {
                var client = new AmazonS3Client(config.AccessKeyId, config.SecretAccessKey, config.BucketRegion);
                var fileTransferUtilityRequest = new TransferUtilityDownloadRequest
                {
                    FilePath = nombreArchivoDestino,
                    BucketName = config.BucketName,
                    Key = nombreArchivoS3,
                };

                // The second callback receives total bytes first and transferred bytes second,
                // e.g. (1000, 250) at 25 percent.
                fileTransferUtilityRequest.WriteObjectProgressEvent += (_, args) =>
                {
                    onNotificarProgreso?.Invoke(args.PercentDone);
                    onBytesTransferidos?.Invoke(args.TotalBytes, args.TransferredBytes);
                };

                var transferUtility = new TransferUtility(client);
                await transferUtility.DownloadAsync(fileTransferUtilityRequest);
                return true;
            }
            catch (AmazonS3Exception exception)
            {
                UltimoError = exception.Message;
                return false;
            }
            catch (Exception exception)
            {
                UltimoError = exception.Message;
                return false;
            }
        }

        /// <summary>
        /// CreateFoldersAsync throws on failure and nothing here catches it, so a folder error
        /// reaches the caller as an exception instead of false.
        /// </summary>
        public static async Task<bool> SubirArchivoAsync(ConfigS3 config, string nombreCarpeta, string nombreArchivoRuta, string nombreArchivoS3, Action<int> onNotificarProgreso = null)
        {
            await CreateFoldersAsync(config, nombreCarpeta);
            return await SubirArchivoAsync(config, nombreArchivoRuta, (nombreCarpeta + "/" + nombreArchivoS3), onNotificarProgreso);
        }

        /// <summary>
        /// Uploads a local file by path with a public-read ACL; TransferUtility may split a large
        /// file into a multipart upload, and UploadProgressEvent reports percent done.
        /// </summary>
        public static async Task<bool> SubirArchivoAsync(ConfigS3 config, string nombreArchivoRuta, string nombreArchivoS3, Action<int> onNotificarProgreso = null)
        {
            try
            {
                var client = new AmazonS3Client(config.AccessKeyId, config.SecretAccessKey, config.BucketRegion);
                var fileTransferUtilityRequest = new TransferUtilityUploadRequest
                {
                    FilePath = nombreArchivoRuta,
                    BucketName = config.BucketName,
                    CannedACL = Amazon.S3.S3CannedACL.PublicRead,
                    Key = nombreArchivoS3,
                };

                fileTransferUtilityRequest.UploadProgressEvent += (_, args) =>
                {
                    onNotificarProgreso?.Invoke(args.PercentDone);
                };

                var transferUtility = new TransferUtility(client);
                await transferUtility.UploadAsync(fileTransferUtilityRequest);
                return true;
            }
            catch (AmazonS3Exception exception)
            {
                UltimoError = exception.Message;
                return false;
            }
            catch (Exception exception)
            {
                UltimoError = exception.Message;
                return false;
            }
        }

        public static async Task<bool> EliminarArchivoAsync(ConfigS3 config, string nombreCarpeta, string nombreArchivoS3)
        {
            return await EliminarArchivoAsync(config,
                                        (nombreCarpeta + "/" + nombreArchivoS3));
        }
        /// <summary>
        /// Success is judged only by status 204. S3 also answers a delete of an absent key with
        /// 204, so a missing file returns true as well.
        /// </summary>
        public static async Task<bool> EliminarArchivoAsync(ConfigS3 config, string nombreArchivoS3)
        {

            try
            {
                using (var client = new AmazonS3Client(config.AccessKeyId, config.SecretAccessKey, config.BucketRegion))
                {

                    var deleteRequest = new DeleteObjectRequest
                    {
                        BucketName = config.BucketName,
                        Key = nombreArchivoS3
                    };

                    DeleteObjectResponse response = await client.DeleteObjectAsync(deleteRequest);

                    if (response.HttpStatusCode == HttpStatusCode.NoContent) // Código 204 indica éxito
                    {
                        return true;
                    }
                    else
                    {
                        // Any other status code is recorded with the key and the code, and the
                        // method returns false without throwing.
                        UltimoError = $"No se pudo eliminar el archivo {nombreArchivoS3}. Código de respuesta: {response.HttpStatusCode}";
                        return false;
                    }
                }
            }
            catch (AmazonS3Exception exception)
            {
                UltimoError = exception.Message;
                return false;
            }
            catch (Exception exception)
            {
                UltimoError = exception.Message;
                return false;
            }
        }

        /// <summary>
        /// Makes sure a folder marker exists. It first calls GetBucketLocation to check that the
        /// credentials and bucket are reachable, then lists the prefix and writes an empty object
        /// only when nothing is found. Unlike the other helpers, every failure sets UltimoError,
        /// breaks into an attached debugger and is rethrown. The client is disposed in finally.
        /// </summary>
        public static async Task CreateFoldersAsync(ConfigS3 config, string carpeta)
        {
            UltimoError = null;
            // "docs" becomes "docs/" and "docs/" stays as it is. An empty name becomes "/", which
            // skips the existence check below, so a key "/" is written.
            carpeta = carpeta.EnsureEndsWith("/");

            IAmazonS3 client = null;
            try
            {
                client = new AmazonS3Client(config.AccessKeyId, config.SecretAccessKey, config.BucketRegion);

                try
                {

                    var request1 = new GetBucketLocationRequest()
                    {
                        BucketName = config.BucketName
                    };

                    await client.GetBucketLocationAsync(request1);
                }
                catch (AmazonS3Exception exception)
                {
                    // The outer catch then overwrites this message with its own prefix and the
                    // same exception message, so callers see "Error creating folder in S3: ..."
                    // instead.
                    UltimoError = $"S3 Client Validation Failed: {exception.Message} (Error Code: {exception.ErrorCode})";
                    if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                    throw;
                }
                catch (Exception exception)
                {
                    UltimoError = "S3 Client Validation Failed (Network/Config): " + exception.Message;
                    if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                    throw;
                }

                // Verificar si la carpeta existe
                if (!string.IsNullOrEmpty(carpeta) && carpeta != "/")
                {
                    // Any object under the prefix counts as the folder existing, e.g. "docs/a.pdf"
                    // makes "docs/" exist without a marker. The trailing "/" keeps "docs2/x" from
                    // matching "docs/".
                    var request = new ListObjectsV2Request
                    {
                        BucketName = config.BucketName,
                        Prefix = carpeta // Verificar si la subcarpeta existe dentro de la carpeta principal
                    };

                    var response = await client.ListObjectsV2Async(request);
                    // A null object list is treated as empty; only a non-empty list skips the put.
                    if (response.S3Objects?.Any() == true)
                    {
                        return; // La Carpeta ya existe
                    }
                }

                // Crear carpeta en S3
                var req = new PutObjectRequest() {
                                                    BucketName = config.BucketName,
                                                    StorageClass = S3StorageClass.Standard,
                                                    ServerSideEncryptionMethod = ServerSideEncryptionMethod.None, 
                                                    Key = carpeta,
                                                    ContentBody = string.Empty };
                // The empty ContentBody gives a zero-length object whose key is the folder path
                // ending in "/".
                await client.PutObjectAsync(req);
            }
            catch (Exception ex)
            {
                UltimoError = "Error creating folder in S3: " + ex.Message;
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                throw;
            }
            finally
            {
                client?.Dispose();
            }
        }
        /// <summary>
        /// Extension used on folder names: null comes back as null, and the suffix is appended only
        /// when missing, e.g. ("a", "/") gives "a/" and ("a/", "/") stays "a/".
        /// </summary>
        public static string EnsureEndsWith(this string str, string suffix)
        {
            if (str == null)
            {
                return null;
            }

            return str.EndsWith(suffix) ? str : str + suffix;
        }
        /// <summary>
        /// Always throws an Exception once the folder name has been normalised.
        /// </summary>
        public static async Task DeleteFoldersAsync(ConfigS3 config, string bucketName, string carpeta)
        {
            carpeta = carpeta.EnsureEndsWith("/");
            throw new Exception("Función DeleteFoldersAsync de S3Helper no soportado en .net 6 o mayor");
        }

        /// <summary>
        /// Verifica si un objeto existe en S3
        /// </summary>
        /// <param name="config">Configuración del bucket donde se encuentra el objeto</param>
        /// <param name="nombreArchivo">Nombre del archivo a verificar</param>
        /// <returns>Valor indicador de si el archivo existe o no</returns>
        public static async Task<bool> ExisteArchivoSync(ConfigS3 config, string nombreArchivo)
        {
            // Non-404 S3 errors rethrown inside land in these outer handlers, so every failure
            // ends as false with UltimoError set. False therefore means either absent or
            // undetermined, and only the 404 path leaves UltimoError untouched.
            try
            {
                try
                {
                    using (var client = new AmazonS3Client(config.AccessKeyId, config.SecretAccessKey, config.BucketRegion))
                    {
                        var request = new GetObjectMetadataRequest
                        {
                            BucketName = config.BucketName,
                            Key = nombreArchivo
                        };

                        // Try get metadata
                        await client.GetObjectMetadataAsync(request);
                        return true; // object exists
                    }
                }
                catch (AmazonS3Exception ex)
                {
                    // If the object is not found, S3 returns HTTP 404. In that case return false.
                    if (ex.StatusCode == HttpStatusCode.NotFound)
                        return false;

                    // For other errors (credentials, bucket permissions, etc.) rethrow
                    throw;
                }
                catch(Exception e)
                {
                    throw e;
                }
            }
            catch (AmazonS3Exception exception)
            {
                UltimoError = exception.Message;
                return false;
            }
            catch (Exception exception)
            {
                UltimoError = exception.Message;
                return false;
            }

        }
       


        /// <summary>
        /// CreateFoldersAsync runs first and its exceptions escape to the caller; the key is folder
        /// + "/" + name.
        /// </summary>
        public static async Task<string> SubirFileStreamAsync(ConfigS3 config, string nombreCarpeta, string nombreArchivoS3, System.IO.FileStream fileStream, string contentType, Action<int> onNotificarProgreso = null)
        {
            await CreateFoldersAsync(config, nombreCarpeta);
            return await SubirFileStreamAsync(config, (nombreCarpeta + "/" + nombreArchivoS3), fileStream, contentType, onNotificarProgreso);
        }
        /// <summary>
        /// Sends the caller's stream in a single PutObject request and returns the public URL on
        /// status 200. Any other status or any exception gives null. Failures go to the debugger
        /// log and not to UltimoError, so the caller only sees null.
        /// </summary>
        public static async Task<string> SubirFileStreamAsync(ConfigS3 config, string nombreArchivo, System.IO.FileStream fileStream, string contentType, Action<int> onNotificarProgreso)
        {
            IAmazonS3 client = new AmazonS3Client(config.AccessKeyId, config.SecretAccessKey, config.BucketRegion);


            var request = new PutObjectRequest
            {
                BucketName = config.BucketName,
                Key = nombreArchivo,
                InputStream = fileStream,
                ContentType = contentType,
                CannedACL = S3CannedACL.PublicRead,
            };
            request.StreamTransferProgress += delegate (object sender, StreamTransferProgressArgs args)
                                    {
                                        onNotificarProgreso?.Invoke(args.PercentDone);
                                    };
            try
            {
                PutObjectResponse response = await client.PutObjectAsync(request);
                if (response.HttpStatusCode == HttpStatusCode.OK)
                {
                    // Uses the "s3.region" host form, and the key is escaped with its slashes kept.
                    string urlString = string.Format("https://{0}.s3.{1}.amazonaws.com/{2}", config.BucketName, config.BucketRegion.SystemName, Uri.EscapeDataString(nombreArchivo).Replace("%2F", "/"));

                    return urlString;
                }
                // A success code other than 200 still yields null.
                return null;
            }
            catch (AmazonS3Exception amazonS3Exception)
            {
                System.Diagnostics.Debugger.Log(1, "Error", amazonS3Exception.Message);
                return null;
            }
            catch (Exception e)
            {
                System.Diagnostics.Debugger.Log(1, "Error", e.Message);
                return null;
            }
        }

        /// <summary>
        /// With a null or empty folder, folder creation is skipped and the name alone is the key,
        /// with a null name becoming an empty key. Otherwise "img" and "a.png" give "img/a.png"
        /// after the "img/" marker is ensured.
        /// </summary>
        public static async Task<bool> SubirArchivoBytesAsync(ConfigS3 config, string nombreCarpeta, byte[] archivoBytes, string nombreArchivoS3, Action<int> onNotificarProgreso = null, Action<string> onCompletado = null)
        {

            string keyFinal = string.Empty;
            if (!string.IsNullOrEmpty(nombreCarpeta))
            {
                await CreateFoldersAsync(config, nombreCarpeta);
                keyFinal = nombreCarpeta + "/" + nombreArchivoS3;
            }
            else
                keyFinal = nombreArchivoS3 ?? "";
            return await SubirArchivoBytesAsync(config, archivoBytes, keyFinal, onNotificarProgreso, onCompletado);
        }

        /// <summary>
        /// Same key logic as SubirArchivoBytesAsync, but it goes to the HTTP/1.1 single-request
        /// overload. That overload's onError is left null here, so errors surface only as false and
        /// in UltimoError.
        /// </summary>
        public static async Task<bool> SubirArchivoBytesWEBAsync(ConfigS3 config, string nombreCarpeta, byte[] archivoBytes, string nombreArchivoS3, Action<int> onNotificarProgreso = null, Action<string> onCompletado = null)
        {

            string keyFinal = string.Empty;
            if (!string.IsNullOrEmpty(nombreCarpeta))
            {
                await CreateFoldersAsync(config, nombreCarpeta);
                keyFinal = nombreCarpeta + "/" + nombreArchivoS3;
            }
            else
                keyFinal = nombreArchivoS3 ?? "";
            return await SubirArchivoBytesWEBAsync(config, archivoBytes, keyFinal, onNotificarProgreso, onCompletado);
        }
        /// <summary>
        /// Uploads the array through TransferUtility via a MemoryStream wrapped around it; a null
        /// array makes the MemoryStream constructor throw, which the handlers below turn into
        /// false.
        /// </summary>
        public static async Task<bool> SubirArchivoBytesAsync(ConfigS3 config, byte[] archivoBytes, string nombreArchivoS3, Action<int> onNotificarProgreso = null, Action<string> onCompletado = null)
        {
            try
            {
                var client = new AmazonS3Client(config.AccessKeyId, config.SecretAccessKey, config.BucketRegion);
                var fileTransferUtilityRequest = new TransferUtilityUploadRequest
                {
                    InputStream = new MemoryStream(archivoBytes),
                    BucketName = config.BucketName,
                    CannedACL = Amazon.S3.S3CannedACL.PublicRead,
                    Key = nombreArchivoS3,
                };

                fileTransferUtilityRequest.UploadProgressEvent += (_, args) =>
                {
                    onNotificarProgreso?.Invoke(args.PercentDone);
                };

                var transferUtility = new TransferUtility(client);
                await transferUtility.UploadAsync(fileTransferUtilityRequest);
                // The key is escaped with its slashes kept. The URL reaches the caller only through
                // onCompletado.
                string urlString = string.Format("https://{0}.s3.{1}.amazonaws.com/{2}", config.BucketName, config.BucketRegion.SystemName, Uri.EscapeDataString(nombreArchivoS3).Replace("%2F", "/"));

                onCompletado?.Invoke(urlString);
                return true;
            }
            catch (AmazonS3Exception exception)
            {
                UltimoError = exception.Message;
                return false;
            }
            catch (Exception exception)
            {
                UltimoError = exception.Message;
                return false;
            }
        }

        /// <summary>
        /// Uses a single PutObject with its own AmazonS3Config: path-style addressing, HTTPS, and
        /// NoHttp2ClientFactory to build the HttpClient. Errors are reported three ways: in
        /// UltimoError, on the console, and through onError as message and stack trace joined by a
        /// comma.
        /// </summary>
        public static async Task<bool> SubirArchivoBytesWEBAsync(ConfigS3 config,byte[] archivoBytes, string nombreArchivoS3, Action<int> onNotificarProgreso = null, Action<string> onCompletado = null, Action<string> onError = null)
        {
            try
            {
                // ForcePathStyle affects only how requests address the bucket; the URL reported on
                // success is still the virtual-hosted form.
                var configu = new AmazonS3Config
                {
                    RegionEndpoint = config.BucketRegion,
                    ForcePathStyle = true,
                    UseHttp = false,
                    HttpClientFactory = new NoHttp2ClientFactory()
                };

                var s3Client = new AmazonS3Client(
                    config.AccessKeyId,
                    config.SecretAccessKey,
                    configu);

                    var request = new PutObjectRequest
                    {
                        InputStream = new MemoryStream(archivoBytes),
                        BucketName = config.BucketName,
                        Key = nombreArchivoS3,
                        CannedACL = S3CannedACL.PublicRead
                    };
                    try
                    {
                        PutObjectResponse response = await s3Client.PutObjectAsync(request);
                        // Only 200 counts as success; any other code is stored in UltimoError
                        // without calling onError.
                        if (response.HttpStatusCode == HttpStatusCode.OK)
                        {
                            var urlString = $"https://{config.BucketName}.s3.{config.BucketRegion.SystemName}.amazonaws.com/{Uri.EscapeDataString(nombreArchivoS3).Replace("%2F", "/")}";
                            onCompletado?.Invoke(urlString);
                            return true;
                        }
                        else
                        {
                            UltimoError = $"Error al subir archivo: HTTP Status {response.HttpStatusCode}";
                            return false;
                        }
                    }
                    
                catch (AmazonS3Exception s3Ex)
                {
                    UltimoError = s3Ex.Message;
                    Console.WriteLine("AmazonS3Exception: " + s3Ex.Message);
                    onError?.Invoke(s3Ex.Message + "," + s3Ex.StackTrace);

                    return false;
                }
                catch (Exception ex)
                {
                    UltimoError = ex.Message;
                    Console.WriteLine("Exception: " + ex.Message);
                    onError?.Invoke(ex.Message + "," + ex.StackTrace);

                    return false;
                }
            }
            catch(Exception e)
            {
                // Reached for failures before the inner try, such as building the config or
                // client, or a null array in the MemoryStream.
                UltimoError = e.Message;
                Console.WriteLine("Exception: " + e.Message);
                onError?.Invoke(e.Message + "," + e.StackTrace);

                return false;
            }
        }
        /// <summary>
        /// Turns a public virtual-hosted S3 URL back into bucket and key, and returns a presigned
        /// GET URL valid for 10 minutes that asks the browser to download under the file's own
        /// name. Blank input returns an empty string, and text that is not an absolute URI makes
        /// the Uri constructor throw.
        /// </summary>
        public static string ObtenerURLDescargaS3(string urlPublica)
        {
            if (string.IsNullOrWhiteSpace(urlPublica))
                return "";

            var uri = new Uri(urlPublica);

            var host = uri.Host;
            var hostParts = host.Split('.');

            // E.g. "bk.s3.us-west-2.amazonaws.com" splits into five labels: the first, "bk", is
            // taken as the bucket, and fewer than four labels are rejected.
            if (hostParts.Length < 4)
                throw new ArgumentException("URL S3 no válida");

            var bucket = hostParts[0];

            // E.g. the path "/docs/a%20b.pdf" gives the key "docs/a b.pdf" and the file name "a
            // b.pdf"; UrlDecode also turns "+" into a space.
            var key = System.Net.WebUtility.UrlDecode(uri.AbsolutePath.TrimStart('/'));

            var fileName = Path.GetFileName(key);
            // Credentials and region come from the ConfigS3 defaults for that bucket, not from the
            // region in the URL host.
            ConfigS3 config = new ConfigS3(bucket);
            var client = new AmazonS3Client(config.AccessKeyId, config.SecretAccessKey, config.BucketRegion);

            var request = new GetPreSignedUrlRequest
            {
                BucketName = bucket,
                Key = key,
                Expires = DateTime.UtcNow.AddMinutes(10),

                ResponseHeaderOverrides = new ResponseHeaderOverrides
                {
                    ContentDisposition = "attachment; filename=" + fileName
                }
            };


            return client.GetPreSignedURL(request);
        }



        /// <summary>
        /// Builds the URL locally without contacting S3; it opens only if the object is publicly
        /// readable. Slashes are trimmed on both parts, so "docs/" and "/a.pdf" give "docs/a.pdf".
        /// Escaping keeps "/" but encodes the rest, e.g. "my file.pdf" becomes "my%20file.pdf".
        /// </summary>
        public static string GetPublicS3Url(
                                ConfigS3 config,
                                string nombreCarpeta,
                                string nombreArchivoS3)
        {
            if (config == null || string.IsNullOrWhiteSpace(config.BucketName))
            {
                UltimoError = "Configuración S3 inválida: nombre de bucket o región no especificados.";
                return null;
            }

            if (string.IsNullOrWhiteSpace(nombreArchivoS3))
            {
                UltimoError = "Nombre de archivo S3 no especificado.";
                return null;
            }

            // Construct the full key
            string key = string.IsNullOrWhiteSpace(nombreCarpeta)
                ? nombreArchivoS3
                : (nombreCarpeta.Trim('/') + "/" + nombreArchivoS3.Trim('/'));
            // Encode the key for safe URLs
            var encodedKey = Uri.EscapeDataString(key).Replace("%2F", "/");

            // Build the public S3 URL
            string url = $"https://{config.BucketName}.s3.{config.BucketRegion.SystemName}.amazonaws.com/{encodedKey}";
            return url;
        }
       
        /// <summary>
        /// Takes the full key as given, without trimming, so a leading "/" produces ".com//a.pdf".
        /// </summary>
        public static string GetPublicS3Url(ConfigS3 config, string nombreArchivoS3)
        {
            if (config == null || string.IsNullOrWhiteSpace(config.BucketName))
            {
                UltimoError = "Configuración S3 inválida: nombre de bucket o región no especificados.";
                return null;
            }

            if (string.IsNullOrWhiteSpace(nombreArchivoS3))
            {
                UltimoError = "Clave S3 completa no especificada.";
                return null;
            }

            var encodedKey = Uri.EscapeDataString(nombreArchivoS3).Replace("%2F", "/");
            string url = $"https://{config.BucketName}.s3.{config.BucketRegion.SystemName}.amazonaws.com/{encodedKey}";
            return url;
        }
        /// <summary>
        /// Signs a PUT, not a GET, so the URL lets whoever holds it upload to that key until it
        /// expires, 10 minutes by default. The signature is computed locally and no request is
        /// sent.
        /// </summary>
        public static string GetPresignedUrl(ConfigS3 config,   string key, int expireMinutes = 10)
        {
            var request = new GetPreSignedUrlRequest
            {
                BucketName = config.BucketName,
                Key = key,
                Verb = HttpVerb.PUT,
                Expires = DateTime.UtcNow.AddMinutes(expireMinutes)
            };
            var s3Client = new AmazonS3Client(config.AccessKeyId, config.SecretAccessKey, config.BucketRegion);
            return s3Client.GetPreSignedURL(request);
        }
    }
}
