/*
 * Implements a synchronous HTTP client for a braratro server. The constructor checks the address
 * and keeps the login and a hex SHA-1 password hash. It then fetches server info with a GET and
 * posts an authorization request, and it disposes its HttpClient if either step fails. Each public
 * API method builds a relative URI and an argument object and passes them to PostCommand or Post.
 * These share PostAndValidate, which serializes the arguments to XML, sends them with login and
 * edition headers, and retries once with the second header style on a WRONG_EDITION reply. It then
 * checks the HTTP status and the <result>/<success> envelope, and Post also deserializes
 * <returnValue> and runs a mapping delegate. RequestBody, ResponseText and the negotiated header
 * type are instance state that every call overwrites, and failures come out as
 * BraratroApiException objects built by RequestContext.
 */
using CyveVio.Запросы;
using CyveVio.Запросы.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using System.Threading;
using System.Collections.Concurrent;

namespace CyveVio
{
    /// <summary>
    /// One HttpClient serves every call of an instance and is released by Dispose. Every call
    /// blocks on the async HttpClient methods and returns only after the response body has been
    /// read.
    /// </summary>
    public class TelveLor : IDisposable
    {
        private readonly string LoginName;
        private readonly string PasswordHash;
        private readonly Uri ServerURI;
        private readonly HttpClient HttpClient;
        /// <summary>
        /// Starts at 1 and is switched to 2 by PostAndValidate after a WRONG_EDITION reply. Nothing
        /// sets it back, so all later calls from this instance use header type 2. It is read with
        /// Volatile.Read and written with Interlocked.Exchange so concurrent calls see the switch.
        /// </summary>
        private int NegotiatedHeadersType = 1;
        /// <summary>
        /// Holds the XML body of the most recent post. PostAndValidate sets it to null at the start
        /// of each call, so it stays null when argument serialization fails.
        /// </summary>
        public string RequestBody { get; private set; }
        public int HeadersType => Volatile.Read(ref NegotiatedHeadersType);
        /// <summary>
        /// Assigned only in the constructor here, from the GET to get_server_info.jsp.
        /// </summary>
        public Server_Info ServerInfo { get; private set; }
        public string ResponseText { get; private set; }
        /// <summary>
        /// A copy of the name, edition and version taken at construction. AddHeaders reads Edition
        /// and Version from it, so headers keep these values even if ServerInfo is later replaced.
        /// </summary>
        private readonly Server_Info CurrentServerInfo;
        /// <summary>
        /// Static and shared by all instances, keyed by target type, root element name and root
        /// namespace. Lazy with ExecutionAndPublication makes concurrent first requests for one key
        /// build a single serializer.
        /// </summary>
        private static readonly ConcurrentDictionary<Tuple<Type, string, string>, Lazy<XmlSerializer>> ResponseSerializers = new ConcurrentDictionary<Tuple<Type, string, string>, Lazy<XmlSerializer>>();
        /// <summary>
        /// 0 while the instance is usable, 1 once Dispose has run.
        /// </summary>
        private int DisposeState;

        /// <summary>
        /// Создает клиент braratro API и выполняет подключение и авторизацию.
        /// </summary>
        /// <param name="ser">Абсолютный HTTP- или HTTPS-адрес braratro-сервера.</param>
        /// <param name="Login">Логин пользователя braratro.</param>
        /// <param name="Password">Пароль пользователя braratro.</param>
        /// <param name="PassHash">Является ли <paramref name="Password"/> SHA-1 хэшем пароля.</param>
        /// <param name="EnglisthText">Выбирает язык текста ошибки подключения и авторизации.</param>
        public TelveLor(string ser, string Login, string Password, bool PassHash = false, bool EnglisthText = false)
        {
            // The blank-value checks run before URI parsing so each failure reports its own
            // parameter and message.
            if (string.IsNullOrWhiteSpace(ser))
                throw new ArgumentException("Адрес сервера не указан.", nameof(ser));

            if (string.IsNullOrWhiteSpace(Login))
                throw new ArgumentException("Логин не указан.", nameof(Login));

            // Only null is rejected here; an empty password passes and is hashed like any other
            // string.
            if (Password == null)
                throw new ArgumentNullException(nameof(Password));

            if (!Uri.TryCreate(ser, UriKind.Absolute, out var serverUri) ||
                (serverUri.Scheme != Uri.UriSchemeHttp && serverUri.Scheme != Uri.UriSchemeHttps))
                throw new ArgumentException("Адрес сервера должен быть абсолютным HTTP- или HTTPS-адресом.", nameof(ser));

            ServerURI = serverUri;
            LoginName = Login;
            // With PassHash true the caller's string is sent as the hash unchanged. Otherwise Hash
            // turns it into 40 lowercase hex characters.
            PasswordHash = PassHash ? Password : Hash(Password);

            // Automatic decompression lets gzip or deflate responses arrive as plain text for
            // ReadAsStringAsync.
            var Handler=new HttpClientHandler();
            Handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            HttpClient = new HttpClient(Handler);
            // This five-minute timeout covers every request from this instance, including the
            // server-info GET and the authorization post below.
            HttpClient.Timeout = TimeSpan.FromMinutes(5);
            try
            {
                // Server info has to be fetched before Authorize, because AddHeaders reads
                // CurrentServerInfo.Version and Edition. CurrentServerInfo is readonly, so the
                // constructor is the only place it can be filled.
                ServerInfo = Get_Server_Info();
                CurrentServerInfo = new Server_Info
                {
                    ServerName = ServerInfo.ServerName,
                    Edition = ServerInfo.Edition,
                    Version = ServerInfo.Version
                };

            }
            catch (Exception ex)
            {
                // The constructor is throwing, so the caller never receives an instance to
                // dispose; the client has to be released here.
                HttpClient.Dispose();
                // Prefixes the original message with the language-selected text and keeps the
                // original exception as InnerException.
                throw WrapInitializationException(
                    EnglisthText ? "Connection error" : "Ошибка подключения",
                    ex);
            }
            try
            {
                // Authorize goes through PostCommand, so a WRONG_EDITION reply can already switch
                // this instance to header type 2 during construction.
                Authorize();
            }
            catch (Exception ex)
            {
                HttpClient.Dispose();
                throw WrapInitializationException(
                    EnglisthText ? "Authorization error" : "Ошибка авторизации",
                    ex);
            }
        }

        /// <summary>
        /// Later calls fail in ThrowIfDisposed, but a request already in flight is not waited for.
        /// </summary>
        public void Dispose()
        {
            // Interlocked.Exchange makes a repeated or concurrent Dispose return without disposing
            // the client twice.
            if (Interlocked.Exchange(ref DisposeState, 1) != 0)
                return;

            HttpClient.Dispose();
        }

        /// <summary>
        /// For example, "Connection error" and an inner message "timeout" give "Connection error:
        /// timeout".
        /// </summary>
        private static Exception WrapInitializationException(string message, Exception exception)
            => new Exception(message + ": " + exception.Message, exception);

        /// <summary>
        /// Encodes the input as UTF-8 and hashes it with SHA-1. Each of the 20 bytes is written as
        /// two lowercase hex digits, giving a 40-character string. The constructor and CreateUesr
        /// both use it, so new users get the same hash format that login sends.
        /// </summary>
        private static string Hash(string input)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));

            using (var sha1 = SHA1.Create())
            {
                var hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(input));
                var result = new StringBuilder(hash.Length * 2);

                foreach (var value in hash)
                    result.Append(value.ToString("x2"));

                return result.ToString();
            }
        }

        /// <summary>
        /// Called by PostAndValidate and the instance Get_Server_Info. It is a point-in-time check
        /// and does not stop a call that has already passed it.
        /// </summary>
        private void ThrowIfDisposed()
        {
            if (Volatile.Read(ref DisposeState) != 0)
                throw new ObjectDisposedException(nameof(TelveLor));
        }

        /// <summary>
        /// Used for calls that need only success or failure; the validated document is discarded.
        /// CallerMemberName puts the public method's name into the RequestContext, so error
        /// messages name the API call and not this helper.
        /// </summary>
        private void PostCommand(
            Uri requestUri,
            object args,
            [System.Runtime.CompilerServices.CallerMemberName] string methodName = "")
        {
            PostAndValidate(new RequestContext(requestUri, "POST", methodName), args);
        }

        /// <summary>
        /// Returns the deserialized &lt;returnValue&gt; unchanged, which is null when the server
        /// marks that element null.
        /// </summary>
        private T Post<T>(
            Uri requestUri,
            object args,
            [System.Runtime.CompilerServices.CallerMemberName] string methodName = "") where T : class
        {
            return Post<T, T>(requestUri, args, value => value, methodName);
        }

        /// <summary>
        /// Runs PostAndValidate, takes &lt;returnValue&gt;, deserializes it as T and passes the
        /// result to map. Every failure after the response check is rethrown as an unexpected
        /// BraratroApiException carrying the caller's method name.
        /// </summary>
        private TResult Post<T, TResult>(
            Uri requestUri,
            object args,
            Func<T, TResult> map,
            [System.Runtime.CompilerServices.CallerMemberName] string methodName = "") where T : class
        {
            var context = new RequestContext(requestUri, "POST", methodName);
            var response = PostAndValidate(context, args);
            // local-name() ignores namespace prefixes. The element must be a direct child of the
            // root <result>, which ValidateResponse has already required.
            var returnValue = response.SelectSingleNode("/*[local-name()='result']/*[local-name()='returnValue']") as XmlElement;
            if (returnValue == null)
                throw context.CreateException("Успешный ответ сервера не содержит элемент <returnValue>.", unexpected: true);

            T responsePart;
            try
            {
                // An element with null="1" or null="true" gives a null T, and map still runs. The
                // mapping lambdas in the public methods therefore check for null first.
                if (IsNullElement(returnValue))
                {
                    responsePart = null;
                }
                else
                {
                    // The serializer's root name and namespace come from the actual element, so T
                    // does not need an XmlRoot matching "returnValue".
                    var serializer = GetResponseSerializer(typeof(T), returnValue.LocalName, returnValue.NamespaceURI);
                    // XmlNodeReader exposes only the returnValue subtree, so the rest of the
                    // envelope never reaches the serializer.
                    using (var stream = new XmlNodeReader(returnValue))
                        responsePart = (T)serializer.Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                throw context.CreateException(
                    "Не удалось прочитать <returnValue> как " + typeof(T).Name + ".",
                    ex,
                    unexpected: true);
            }

            try
            {
                // Exceptions thrown by map are wrapped the same way, for example the
                // InvalidOperationException raised in Отчёт_Изменения_Себестоимости.
                return map(responsePart);
            }
            catch (Exception ex)
            {
                throw context.CreateException(
                    "Не удалось обработать данные ответа сервера.",
                    ex,
                    unexpected: true);
            }
        }

        /// <summary>
        /// Building an XmlSerializer with an XmlRootAttribute override creates new generated code
        /// on every construction, and the framework does not cache it. This cache keeps it to one
        /// build per key for the life of the process.
        /// </summary>
        private static XmlSerializer GetResponseSerializer(Type type, string rootName, string rootNamespace)
        {
            var cacheKey = Tuple.Create(type, rootName, rootNamespace);
            return ResponseSerializers.GetOrAdd(cacheKey, key => new Lazy<XmlSerializer>(() =>
                    new XmlSerializer(key.Item1, new XmlRootAttribute(key.Item2) { Namespace = key.Item3 }),
                LazyThreadSafetyMode.ExecutionAndPublication)).Value;
        }

        /// <summary>
        /// A null args throws ArgumentNullException before the disposed check and is not wrapped.
        /// Clearing RequestBody and ResponseText first keeps values from an earlier call from
        /// showing on this one.
        /// </summary>
        private XmlDocument PostAndValidate(RequestContext context, object args)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));

            ThrowIfDisposed();
            RequestBody = null;
            ResponseText = null;

            string requestBody;
            try
            {
                // Serialization runs before any network traffic, so a bad argument object fails
                // without contacting the server.
                requestBody = SerializeRequest(args);
            }
            catch (Exception ex)
            {
                throw context.CreateException("Не удалось сериализовать параметры запроса.", ex, unexpected: true);
            }

            RequestBody = requestBody;
            try
            {
                // The header type is read once per call. The retry happens only when this call
                // started with type 1. If type 2 also gets WRONG_EDITION, ValidateResponse reports
                // it as an expected error.
                var headersType = Volatile.Read(ref NegotiatedHeadersType);
                SendPost(context, requestBody, headersType);
                if (IsWrongEdition(context.ResponseText) && headersType == 1)
                {
                    headersType = 2;
                    // Stores type 2 for every later call on this instance, so only the first
                    // WRONG_EDITION costs a second request.
                    Interlocked.Exchange(ref NegotiatedHeadersType, headersType);
                    // Clearing the first response means a transport failure on the retry is not
                    // reported with the first attempt's status and body.
                    context.StatusCode = null;
                    context.ResponseText = null;
                    SendPost(context, requestBody, headersType);
                }
            }
            catch (Exception ex)
            {
                // Only send failures are converted here. ValidateResponse runs outside this try,
                // so its BraratroApiException is not wrapped a second time.
                throw context.CreateTransportException(ex);
            }
            finally
            {
                // The finally block publishes whatever response text was received, even when the
                // request or validation then fails, so callers can inspect it.
                ResponseText = context.ResponseText;
            }

            return ValidateResponse(context);
        }

        /// <summary>
        /// A new HttpRequestMessage is built for each attempt because HttpClient refuses to send
        /// the same message twice. The retry in PostAndValidate relies on this.
        /// </summary>
        private void SendPost(RequestContext context, string requestBody, int headersType)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Post, context.RequestUri))
            {
                // The body is sent as UTF-8 with media type text/xml.
                request.Content = new StringContent(requestBody, Encoding.UTF8, "text/xml");
                AddHeaders(request, headersType);
                // GetAwaiter().GetResult() blocks the calling thread and rethrows the original
                // exception, not an AggregateException. CreateTransportException can therefore
                // classify it by type.
                using (var response = HttpClient.SendAsync(request).GetAwaiter().GetResult())
                {
                    context.StatusCode = response.StatusCode;
                    // A response without content is stored as an empty string, which
                    // ValidateResponse then rejects as an empty response.
                    context.ResponseText = response.Content == null
                        ? string.Empty
                        : response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
            }
        }

        /// <summary>
        /// Produces a body with no XML declaration. Registering the empty prefix for the empty
        /// namespace stops the serializer from adding its default xsi and xsd declarations to the
        /// root.
        /// </summary>
        private static string SerializeRequest(object args)
        {
            var settings = new XmlWriterSettings
            {
                OmitXmlDeclaration = true
            };

            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, string.Empty);

            var serializer = new XmlSerializer(args.GetType());
            var builder = new StringBuilder();
            using (var writer = XmlWriter.Create(builder, settings))
            {
                serializer.Serialize(writer, args, namespaces);
            }

            // Removes every self-closing element that carries nil="true", whatever the attribute's
            // prefix. For example, an element like <Conception p3:nil="true" xmlns:p3="..." />
            // disappears, so null nullable fields are omitted instead of being sent as nil.
            return Regex.Replace(builder.ToString(), "<[^<>]+nil=\"true\"[^<>]*\\/>", string.Empty);
        }

        /// <summary>
        /// Null input yields false through the null-conditional Trim. Surrounding whitespace and
        /// case are ignored, so " wrong_edition\n" matches.
        /// </summary>
        private static bool IsWrongEdition(string responseContent)
            => string.Equals(responseContent?.Trim(), "WRONG_EDITION", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Turns a finished exchange into the parsed document or an exception. HTTP status is
        /// checked first, then non-empty text, then that the body looks like XML, then the
        /// &lt;result&gt; root, then &lt;success&gt;.
        /// </summary>
        private static XmlDocument ValidateResponse(RequestContext context)
        {
            // StatusCode always has a value here, because SendPost sets it before reading the
            // body, and any earlier failure has already thrown.
            var statusCode = context.StatusCode.Value;
            var responseContent = context.ResponseText;

            // Non-2xx responses are not marked unexpected. The message is the server's
            // <errorString> when the body holds one, otherwise the HTTP code.
            if ((int)statusCode < 200 || (int)statusCode > 299)
                throw context.CreateException(GetHttpErrorMessage(statusCode, responseContent));

            if (string.IsNullOrWhiteSpace(responseContent))
                throw context.CreateException("Сервер braratro вернул пустой ответ.", unexpected: true);

            // Drops a leading byte-order mark, zero-width space and whitespace. These would
            // otherwise make a valid XML body fail the '<' test and the parser.
            var trimmedContent = responseContent.TrimStart(
                '\uFEFF',
                '\u200B',
                ' ',
                '\t',
                '\r',
                '\n');

            // Plain-text WRONG_EDITION is a known answer and carries no method-name suffix; any
            // other non-XML text is flagged as unexpected.
            if (!trimmedContent.StartsWith("<", StringComparison.Ordinal))
                throw context.CreateException(
                    GetTextErrorMessage(responseContent),
                    unexpected: !IsWrongEdition(responseContent));

            XmlDocument xmlDocument;
            try
            {
                // A DOCTYPE or malformed markup raises XmlException here, and it is reported as
                // invalid XML.
                xmlDocument = LoadXmlDocument(trimmedContent);
            }
            catch (XmlException ex)
            {
                throw context.CreateException("Сервер braratro вернул некорректный XML.", ex, unexpected: true);
            }

            var rootElement = xmlDocument.DocumentElement;
            // The root is matched by local name only, so a namespaced <result> is accepted.
            if (rootElement == null || !string.Equals(rootElement.LocalName, "result", StringComparison.Ordinal))
                throw context.CreateException("Корневой элемент ответа сервера должен быть <result>.", unexpected: true);

            var successNode = xmlDocument.SelectSingleNode(
                "/*[local-name()='result']/*[local-name()='success']");
            if (successNode == null)
                throw context.CreateException("Ответ сервера не содержит элемент <success>.", unexpected: true);

            // "true" and "false" are accepted in any case. Any other value, such as "1" or an
            // empty element, is rejected as invalid.
            var success = successNode.InnerText?.Trim();
            if (string.Equals(success, "true", StringComparison.OrdinalIgnoreCase))
                return xmlDocument;

            if (!string.Equals(success, "false", StringComparison.OrdinalIgnoreCase))
                throw context.CreateException("Элемент <success> содержит недопустимое значение.", unexpected: true);

            var errorNode = xmlDocument.SelectSingleNode(
                "/*[local-name()='result']/*[local-name()='errorString']");
            var resultStatusNode = xmlDocument.SelectSingleNode(
                "/*[local-name()='result']/*[local-name()='resultStatus']");

            // Prefers <errorString> and falls back to <resultStatus>. An element marked null
            // counts as absent.
            var errorMessage = GetElementText(errorNode);
            if (string.IsNullOrWhiteSpace(errorMessage))
                errorMessage = GetElementText(resultStatusNode);

            // Server-reported failures are not marked unexpected, so the server's text reaches the
            // caller without a method-name suffix.
            throw context.CreateException(
                string.IsNullOrWhiteSpace(errorMessage)
                    ? "Сервер braratro вернул <success>false</success>."
                    : errorMessage);
        }

        /// <summary>
        /// XmlResolver is null on the document, and the reader has DTDs prohibited and no resolver.
        /// No external entity or DTD is fetched, and a DOCTYPE throws XmlException.
        /// </summary>
        private static XmlDocument LoadXmlDocument(string xml)
        {
            var document = new XmlDocument
            {
                XmlResolver = null
            };

            using (var reader = CreateSafeXmlReader(xml))
                document.Load(reader);

            return document;
        }

        /// <summary>
        /// The reader settings are shared by response parsing and server-info deserialization.
        /// </summary>
        private static XmlReader CreateSafeXmlReader(string xml)
        {
            var settings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null
            };

            return XmlReader.Create(new StringReader(xml), settings);
        }

        /// <summary>
        /// Reads the unqualified "null" attribute. GetAttribute returns an empty string when the
        /// attribute is missing, so such elements are not null. Only "1" or "true", in any case,
        /// count.
        /// </summary>
        private static bool IsNullElement(XmlElement element)
        {
            var nullValue = element.GetAttribute("null");
            return string.Equals(nullValue, "1", StringComparison.OrdinalIgnoreCase)
                || string.Equals(nullValue, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns null for a missing node or one marked null, otherwise its trimmed inner text.
        /// </summary>
        private static string GetElementText(XmlNode element)
        {
            if (element == null)
                return null;

            if (element is XmlElement xmlElement && IsNullElement(xmlElement))
                return null;

            return element.InnerText?.Trim();
        }

        /// <summary>
        /// Tries to pull &lt;errorString&gt; out of an error body. Only XmlException is caught. A
        /// well-formed body without that element falls through to the generic message, for example
        /// "Ошибка HTTP: 500 InternalServerError.".
        /// </summary>
        private static string GetHttpErrorMessage(HttpStatusCode statusCode, string responseContent)
        {
            if (!string.IsNullOrWhiteSpace(responseContent))
            {
                try
                {
                    var document = LoadXmlDocument(
                        responseContent.TrimStart('\uFEFF', '\u200B', ' ', '\t', '\r', '\n'));
                    var errorMessage = GetElementText(document.SelectSingleNode(
                        "/*[local-name()='result']/*[local-name()='errorString']"));

                    if (!string.IsNullOrWhiteSpace(errorMessage))
                        return errorMessage;
                }
                catch (XmlException)
                {
                    // HTTP-код уже означает ошибку запроса; неожиданное тело ответа не скрывает его.
                }
            }

            return $"Ошибка HTTP: {(int)statusCode} {statusCode}.";
        }

        /// <summary>
        /// Picks the WRONG_EDITION text when that token is the whole trimmed body, otherwise a
        /// generic format message.
        /// </summary>
        private static string GetTextErrorMessage(string responseContent)
        {
            if (IsWrongEdition(responseContent))
                return "Сервер braratro отклонил редакцию клиента (WRONG_EDITION).";

            return "Сервер braratro вернул ответ в неожиданном формате.";
        }

        /// <summary>
        /// Every post carries the login, the password hash and the server version captured at
        /// construction. The header type only changes the spelling of the edition value.
        /// </summary>
        private void AddHeaders(HttpRequestMessage request, int headersType)
        {
            request.Headers.Add("X-Resto-LoginName", LoginName);
            request.Headers.Add("X-Resto-PasswordHash", PasswordHash);
            request.Headers.Add("X-Resto-BackVersion", CurrentServerInfo.Version);

            var isChainEdition = string.Equals(
                CurrentServerInfo.Edition,
                "chain",
                StringComparison.OrdinalIgnoreCase);
            // Type 1 sends CHAIN or RMS and type 2 sends BRARATRO_CHAIN or BRARATRO_RMS; edition "chain"
            // is matched case-insensitively and every other edition is treated as RMS.
            var editionHeader = headersType == 1
                ? isChainEdition ? "CHAIN" : "RMS"
                : isChainEdition ? "BRARATRO_CHAIN" : "BRARATRO_RMS";
            request.Headers.Add("X-Resto-ServerEdition", editionHeader);
            // AuthType is always BACK, matching the Clienttype that Authorize sends.
            request.Headers.Add("X-Resto-AuthType", "BACK");
        }
        /// <summary>
        /// Returns the &lt;returnValue&gt; deserialized as a string, or null when the server marks
        /// it null.
        /// </summary>
        public string Get_Image(Guid Image_ID)
        {
            var uri = new Uri(ServerURI, "/resto/services/images?methodName=loadImageAsBase64");
            var args = new Get_ImageArgs()
            {
                Image_ID = Image_ID
            };
            return Post<string>(uri, args);
        }
        /// <summary>
        /// Uses the same argument type as Get_Image, with only the method name in the query string
        /// differing.
        /// </summary>
        public void Delete_Image(Guid Image_ID)
        {
            var uri = new Uri(ServerURI, "/resto/services/images?methodName=deleteImage");
            var args = new Get_ImageArgs()
            {
                Image_ID = Image_ID
            };
            PostCommand(uri, args);
        }
        /// <summary>
        /// The source field is built from the user Guid in its default format, giving text like
        /// User[&lt;guid&gt;].Photo.
        /// </summary>
        public void SaveOrUpdateImage(Guid Imageid, string Image, Guid UserID)
        {
            var uri = new Uri(ServerURI, "/resto/services/images?methodName=saveOrUpdateImage");
            var args = new Save_ImageArgs()
            {
                imageDto = new ImageDto
                {
                    imageId = Imageid,
                    encodedImage = Image,
                    source = $"User[{UserID}].Photo"
                }
            };
            PostCommand(uri, args);
        }
        public LicensingStateReturnValue Get_Licensing_State()
        {
            var uri = new Uri(ServerURI, "/resto/services/licensing?methodName=getLicensingState");
            return Post<LicensingStateReturnValue>(
                uri,
                new EmptyArgs());
        }
        /// <summary>
        /// Uses the same endpoint and argument type as Накладные. Only the fixed SALES_DOCUMENT
        /// type and the response type differ, and Post yields null when &lt;returnValue&gt; is
        /// null.
        /// </summary>
        public List<SalesDocumentListRecord> Реализация(DateTime From, DateTime To)
        {
            var uri = new Uri(ServerURI, "/resto/services/document?methodName=getIncomingDocumentsRecordsByDepartments");
            var args = new InvoiceGetArgs()
            {
                DateOne = Конвертеры.braratroFormat(From),
                DateTwo = Конвертеры.braratroFormat(To),
                InvoiceType = InvoiceType.SALES_DOCUMENT
            };
            return Post<ReturnValueSALESDATA, List<SalesDocumentListRecord>>(
                uri,
                args,
                returnValue => returnValue == null ? null : ResponseMappers.MapSales(returnValue.Document));
        }

        public List<OutgoingDocumentListRecord> Накладные(DateTime From, DateTime To, InvoiceType InvoiceType)
        {
            var uri = new Uri(ServerURI, "/resto/services/document?methodName=getIncomingDocumentsRecordsByDepartments");
            var args = new InvoiceGetArgs()
            {
                DateOne = Конвертеры.braratroFormat(From),
                DateTwo = Конвертеры.braratroFormat(To),
                InvoiceType = InvoiceType
            };
            return Post<ReturnValueINVOICEDATA, List<OutgoingDocumentListRecord>>(
                uri,
                args,
                returnValue => returnValue == null ? null : ResponseMappers.MapInvoices(returnValue.Document));
        }
        /// <summary>
        /// The end bound is built from the day after To, not from To itself. The supplier list is
        /// passed through as given.
        /// </summary>
        public List<ItemStoreRep> Отчёт_о_Закупках(DateTime From, DateTime To, List<Guid> Suppliers)
        {
            var uri = new Uri(ServerURI, "/resto/services/purchasingReport?methodName=buildReport");
            var args = new ArgsStoreReport()
            {
                DateFrom = Конвертеры.braratroStart(From),
                DateTo = Конвертеры.braratroStart(To.AddDays(1)),
                Suppliers = Suppliers
            };
            return Post<ReturnValueStoreReport, List<ItemStoreRep>>(
                uri,
                args,
                returnValue => returnValue == null ? null : ResponseMappers.MapStoreReport(returnValue.Items));
        }
        /// <summary>
        /// Posts to the same document-records endpoint with the PreparedRegister type, and the
        /// null-conditional gives null when &lt;returnValue&gt; is null.
        /// </summary>
        public List<SemiFinishedProductsListsItem> Get_ВедомостиПолуфабрикатов(DateTime from, DateTime to)
        {
            var uri = new Uri(ServerURI, "/resto/services/document?methodName=getIncomingDocumentsRecordsByDepartments");
            var args = new SemiFinishedProductsListsRequestBody()
            {
                DateFrom = Конвертеры.braratroFormat(from),
                DateTo = Конвертеры.braratroFormat(to),
                DocumentType = IncomingDocumentType.PreparedRegister
            };

            return Post<SemiFinishedProductsListsReturnValue>(
                uri,
                args)?.SemiFinishedProductsLists;
        }
        /// <summary>
        /// Asks getDocument for the single register with this id and returns the deserialized value
        /// without mapping.
        /// </summary>
        public SemiFinishedProductsListReturnValue Get_ВедомостьПолуфабрикатов(Guid id)
        {
            var uri = new Uri(ServerURI, "/resto/services/document?methodName=getDocument");
            var args = new SemiFinishedProductsListRequestBody()
            {
                Id = id,
                DocumentType = IncomingDocumentType.PreparedRegister
            };

            return Post<SemiFinishedProductsListReturnValue>(uri, args);
        }

        /// <summary>
        /// The balance date is the local clock at the moment of the call, not a caller-supplied
        /// date.
        /// </summary>
        public List<UsersBalance> Get_Users_Балансы(Guid Account)
        {
            var uri = new Uri(ServerURI, "/resto/services/employees?methodName=selectAllUsersBalances");
            var args = new UsersBalancesArgs()
            {
                DateAt = DateTime.Now,
                Account = Account
            };
            return Post<ReturnValueBalancesArgs, List<UsersBalance>>(
                uri,
                args,
                data => data == null ? null : ResponseMappers.MapBalances(data));
        }
        public List<Sallary> Get_User_Sallary(Guid UserID)
        {
            var uri = new Uri(ServerURI, "/resto/services/employees?methodName=getPaymentStrategiesHistory");
            var args = new GetUserSallaryARGS()
            {
                UserID = UserID
            };
            return Post<ReturnValueSallary, List<Sallary>>(
                uri,
                args,
                returnValue => returnValue == null ? null : ResponseMappers.MapSalaries(returnValue.Sallaries));
        }
        /// <summary>
        /// Sends one key per product, each with AmountFactor 1 and the same store, priced at the
        /// current local date. Products must not be null; an empty list sends an empty key list.
        /// </summary>
        public List<СебестоимостьNormalResult> Себестоимость(List<Guid> Products, Guid StoreID)
        {
            var uri = new Uri(ServerURI, "/resto/services/store?methodName=getCostPricesByDateForPairs");
            var args = new СебестоимостьArgs()
            {
                Date = Конвертеры.braratroFormat(DateTime.Now),
                WithEstimatedPurchasePrices = false,
                Keys = new СебестоимостьKeys
                {
                    I = new List<СебестоимостьI>()
                }
            };
            foreach (var product in Products)
            {
                args.Keys.I.Add(new СебестоимостьI
                {
                    AmountFactor = 1,
                    Product = product,
                    Store = StoreID
                });
            }
            return Post<СебестоимостьReturnValue, List<СебестоимостьNormalResult>>(
                uri,
                args,
                data => data == null ? null : ResponseMappers.MapCostPrices(data));
        }
        /// <summary>
        /// Sends a single document id and type pair to the group operation.
        /// </summary>
        public void ProcessDocuments(Guid DocId, string Type)
        {
            var uri = new Uri(ServerURI, "/resto/services/documentGroupOperation?methodName=processDocuments");
            var args = new ProcessDocumentsArgs()
            {
                DocumentIds = new DocumentIds
                {
                    K = DocId,
                    V = Type
                }
            };
            PostCommand(uri, args);
        }
        /// <summary>
        /// Same request shape as ProcessDocuments, with Enablewarnings set to false.
        /// </summary>
        public void UndoProcessDocuments(Guid DocId, string Type)
        {
            var uri = new Uri(ServerURI, "/resto/services/documentGroupOperation?methodName=undoProcessDocuments");
            var args = new ProcessDocumentsArgs()
            {
                DocumentIds = new DocumentIds
                {
                    K = DocId,
                    V = Type
                },
                Enablewarnings = false
            };
            PostCommand(uri, args);
        }
        public List<FoodcostReturnValueV> Отчёт_Изменения_Себестоимости(DateTime From, DateTime To, Guid Department)
        {
            var uri = new Uri(ServerURI, "/resto/services/store?methodName=getCostPricesByDepartments");
            var args = new FoodcostArgs()
            {
                DateOne = Конвертеры.braratroFormat(From),
                DateTwo = Конвертеры.braratroFormat(To),
                WithEstimatedPurchasePrices = true,
                Departments = new FoodcostArgsDepartments
                {
                    I = new FoodcostArgsI
                    {
                        Cls = "Department",
                        Text = Department.ToString()
                    }
                }
            };
            return Post<FoodcostReturnValue, List<FoodcostReturnValueV>>(
                uri,
                args,
                returnValue =>
                {
                    if (returnValue == null)
                        return null;

                    var values = returnValue.I?.V;
                    if (values == null)
                        throw new InvalidOperationException("Сервер не вернул данные изменения себестоимости.");

                    foreach (var value in values)
                    {
                        if (value?.CostPriceOnDateOneCL == null || value?.CostPriceOnDateTwoCL == null)
                            throw new InvalidOperationException("Сервер вернул неполные данные изменения себестоимости.");

                        // Copies the checked nullable values into the non-nullable properties that
                        // callers read.
                        value.CostPriceOnDateOne = value.CostPriceOnDateOneCL.Value;
                        value.CostPriceOnDateTwo = value.CostPriceOnDateTwoCL.Value;
                    }

                    return values;
                });
        }
        /// <summary>
        /// One new Guid is used as both Id and Eid. Name serves as both the login and the display
        /// value, and the password is hashed with the same Hash the constructor uses.
        /// </summary>
        public void CreateUesr(Guid Role, string Name, string Pass)
        {
            var uri = new Uri(ServerURI, "/resto/services/users?methodName=createUser");
            var guid = Guid.NewGuid();
            var args = new CreateUserArgs()
            {
                User = new CreateUser
                {
                    EdiSystem = "b478869a-2c10-c398-5600-cd9202db4cd7",
                    Eid = guid,
                    Employee = true,
                    Id = guid,
                    LoginName = Name,
                    MainRole = Role,
                    Name = new CreateUserName
                    {
                        CustomValue = Name
                    },
                    PasswordHash = Hash(Pass)
                }
            };
            PostCommand(uri, args);
        }
        /// <summary>
        /// Without a date the local clock is used, and one formatted value fills Date, DateCreated
        /// and DateSecondary. The top-level Account is the to account and the record's Account is
        /// From. Each call creates a new record Id, so repeating a call adds another record.
        /// </summary>
        public void Проводка_По_Счёту(Guid From, Guid to, decimal Sum, string Comment, Guid Department, DateTime? TransactionDatime = null, Guid? Conception = null, Guid? CounterAgent = null, Guid? SecondCounterAgent = null)
        {
            var uri = new Uri(ServerURI, "/resto/services/accounts?methodName=updateRegisterRecords");
            TransactionDatime = TransactionDatime ?? DateTime.Now;
            var date = Конвертеры.braratroFormat(TransactionDatime.Value);
            var args = new RegisterRecords()
            {
                Account = to,
                RecordsToUpdate = "",
                RecordsToAdd = new RecordsToAdd
                {
                    I = new RecordsToAddI
                    {
                        Account = From,
                        Comment = Comment,
                        Conception = Conception,
                        Date = date,
                        DateCreated = date,
                        DateSecondary = date,
                        Department = new RecordsDepartment
                        {
                            Cls = "Department",
                            Text = Department.ToString()
                        },
                        Number = "",
                        СounterAgent = CounterAgent,
                        Editable = true,
                        Id = Guid.NewGuid(),
                        Sum = Sum,
                        ToFlag = false,
                        Type = "CUSTOM",
                        SecondCounterAgent = SecondCounterAgent
                    }
                }
            };
            PostCommand(uri, args);
        }
        /// <summary>
        /// The same day is passed as both bounds, with deleted and expired entries excluded. The
        /// null-conditional returns null when &lt;returnValue&gt; is null.
        /// </summary>
        public List<Announcement> GetAllAnnouncements(DateTime Date)
        {
            var uri = new Uri(ServerURI, "/resto/services/announcements?methodName=getAllAnnouncements");
            var args = new AnnouncementsArgs()
            {
                DateFrom = Конвертеры.braratroFormat(Date),
                DateTo = Конвертеры.braratroFormat(Date),
                IncludeDeleted = false,
                IncludeExpired = false
            };
            return Post<AnnouncementReturnValue>(
                uri,
                args)?.Announcements;
        }
        /// <summary>
        /// Sends the same request as GetAllAnnouncements but deserializes into the short response
        /// types.
        /// </summary>
        public List<Announcement_Short> GetAllAnnouncements_Short(DateTime Date)
        {
            var uri = new Uri(ServerURI, "/resto/services/announcements?methodName=getAllAnnouncements");
            var args = new AnnouncementsArgs()
            {
                DateFrom = Конвертеры.braratroFormat(Date),
                DateTo = Конвертеры.braratroFormat(Date),
                IncludeDeleted = false,
                IncludeExpired = false
            };
            return Post<AnnouncementReturnValue_Short>(
                uri,
                args)?.Announcements;
        }
        /// <summary>
        /// Calls SaveOrUpdateAnnouncements for this ID with a fixed date of 1901-01-01 and empty
        /// text.
        /// </summary>
        public void DeleteAnnouncements(Guid ID)
        {
            SaveOrUpdateAnnouncements(new DateTime(1901, 1, 1), "", ID);
        }
        /// <summary>
        /// The RTF text is built from the plain text, and both are sent. The visible range runs
        /// from braratroStart to braratroEnd of the same Date, with fixed priority and visibility
        /// flags.
        /// </summary>
        public void SaveOrUpdateAnnouncements(DateTime Date, string Data, Guid ID)
        {
            var uri = new Uri(ServerURI, "/resto/services/announcements?methodName=saveOrUpdateAnnouncements");
            var formatted = RtfTextFormatter.FromPlainText(Data);
            var args = new SaveOrUpdateAnnouncementsARG()
            {
                Announcements = new SaveAnnouncements
                {
                    Cls = "java.util.ArrayList",
                    Announcement = new Announcement
                    {
                        DateFrom = Конвертеры.braratroStart(Date),
                        DateTo = Конвертеры.braratroEnd(Date),
                        ID = ID,
                        TextPlain = Data,
                        TextFormatted = formatted,
                        Properties = new Properties
                        {
                            DateVisible = false,
                            Priority = 50,
                            Replicatable = true,
                            VisibleInFront = false,
                            VisibleInOffice = true
                        }
                    }
                }
            };
            PostCommand(uri, args);
        }
        /// <summary>
        /// Runs from the constructor once server info is known, with client type BACK to match the
        /// AuthType header.
        /// </summary>
        private void Authorize()
        {
            var uri = new Uri(ServerURI, "/resto/services/authorization?methodName=authorize");
            var args = new AuthorizeArgs
            {
                Clienttype = "BACK"
            };
            PostCommand(uri, args);
        }
        /// <summary>
        /// Uses a 30-second timeout for this lookup.
        /// </summary>
        public static Server_Info Get_Server_Info(string serverUri)
        {
            return Get_Server_Info(serverUri, TimeSpan.FromSeconds(30));
        }

        /// <summary>
        /// Needs no login; a throwaway client is created for the single GET and disposed after it.
        /// The address rules match the constructor, and a zero or negative timeout throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static Server_Info Get_Server_Info(string serverUri, TimeSpan timeout)
        {
            if (string.IsNullOrWhiteSpace(serverUri))
                throw new ArgumentException("Адрес сервера не указан.", nameof(serverUri));

            if (timeout <= TimeSpan.Zero)
                throw new ArgumentOutOfRangeException(nameof(timeout));

            if (!Uri.TryCreate(serverUri, UriKind.Absolute, out var parsedUri) ||
                (parsedUri.Scheme != Uri.UriSchemeHttp && parsedUri.Scheme != Uri.UriSchemeHttps))
                throw new ArgumentException("Адрес сервера должен быть абсолютным HTTP- или HTTPS-адресом.", nameof(serverUri));

            // The handler is given to the HttpClient, which disposes it together with the client
            // when the using block ends.
            var handler = new HttpClientHandler();
            handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            using (var client = new HttpClient(handler))
            {
                client.Timeout = timeout;
                return GetServerInfo(client, parsedUri);
            }
        }

        /// <summary>
        /// Получает сведения об braratro-сервере после подключения экземпляра API.
        /// </summary>
        public Server_Info Get_Server_Info()
        {
            ThrowIfDisposed();
            return GetServerInfo(HttpClient, ServerURI);
        }

        /// <summary>
        /// A GET without auth headers. It checks status and emptiness like ValidateResponse, but
        /// deserializes the body straight into Server_Info with no &lt;result&gt; envelope. A reply
        /// missing Edition or Version is rejected, because AddHeaders needs both.
        /// </summary>
        private static Server_Info GetServerInfo(HttpClient client, Uri baseUri)
        {
            var uri = new Uri(baseUri, "/resto/get_server_info.jsp?encoding=UTF-8");
            var context = new RequestContext(uri, "GET", nameof(Get_Server_Info));
            try
            {
                using (var request = new HttpRequestMessage(HttpMethod.Get, uri))
                using (var response = client.SendAsync(request).GetAwaiter().GetResult())
                {
                    context.StatusCode = response.StatusCode;
                    context.ResponseText = response.Content == null
                        ? string.Empty
                        : response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
            }
            catch (Exception ex)
            {
                // Only the send is inside this try; the status and content checks below throw
                // their own BraratroApiException.
                throw context.CreateTransportException(ex);
            }

            var statusCode = context.StatusCode.Value;
            var responseContent = context.ResponseText;
            if ((int)statusCode < 200 || (int)statusCode > 299)
                throw context.CreateException(GetHttpErrorMessage(statusCode, responseContent));

            if (string.IsNullOrWhiteSpace(responseContent))
                throw context.CreateException("Сервер braratro вернул пустой ответ.", unexpected: true);

            try
            {
                var serializer = new XmlSerializer(typeof(Server_Info));
                using (var reader = CreateSafeXmlReader(responseContent))
                {
                    var serverInfo = (Server_Info)serializer.Deserialize(reader);
                    if (serverInfo == null ||
                        string.IsNullOrWhiteSpace(serverInfo.Edition) ||
                        string.IsNullOrWhiteSpace(serverInfo.Version))
                        throw new InvalidOperationException("Ответ сервера не содержит edition или version.");

                    return serverInfo;
                }
            }
            catch (Exception ex)
            {
                // Parse errors and the missing-field InvalidOperationException thrown above are
                // both wrapped here as unexpected.
                throw context.CreateException("Не удалось прочитать сведения о сервере braratro.", ex, unexpected: true);
            }
        }

        /// <summary>
        /// One instance per request. It carries the URI, verb and calling method into every
        /// exception. StatusCode stays null until a response arrives, so transport failures are
        /// reported without a status.
        /// </summary>
        private sealed class RequestContext
        {
            public RequestContext(Uri requestUri, string httpMethod, string methodName)
            {
                RequestUri = requestUri ?? throw new ArgumentNullException(nameof(requestUri));
                HttpMethod = httpMethod;
                MethodName = methodName;
            }

            public Uri RequestUri { get; }

            public string HttpMethod { get; }

            public string MethodName { get; }

            public HttpStatusCode? StatusCode { get; set; }

            public string ResponseText { get; set; }

            /// <summary>
            /// With unexpected set, the method name is appended, for example "... (метод:
            /// Get_Image)". The current status and response text are always attached.
            /// </summary>
            public BraratroApiException CreateException(
                string message,
                Exception innerException = null,
                bool unexpected = false)
            {
                if (unexpected)
                    message = message + " (метод: " + MethodName + ")";

                return new BraratroApiException(
                    message,
                    RequestUri,
                    HttpMethod,
                    MethodName,
                    StatusCode,
                    ResponseText,
                    innerException);
            }

            /// <summary>
            /// OperationCanceledException also covers HttpClient's timeout cancellation. Timeouts
            /// and HttpRequestException, WebException or IOException get fixed messages without the
            /// method suffix, and any other exception type is marked unexpected.
            /// </summary>
            public BraratroApiException CreateTransportException(Exception exception)
            {
                if (exception is OperationCanceledException)
                {
                    return CreateException(
                        "Превышено время ожидания ответа сервера braratro или запрос отменён.",
                        exception);
                }

                if (exception is HttpRequestException ||
                    exception is WebException ||
                    exception is IOException)
                {
                    return CreateException("Не удалось обменяться данными с сервером braratro.", exception);
                }

                return CreateException(
                    "Непредвиденная ошибка при выполнении запроса к braratro.",
                    exception,
                    unexpected: true);
            }
        }
    }
}
