/*
 * Talks to the EWD server through HTTP POST. Login creates a closed EWDSession, posts URL-encoded
 * credentials to the login servlet and checks the reply's page name. It then posts the same
 * credentials to the getclient servlet, stores the returned client id in ServerId and opens the
 * session. Every later send requires that opened session and wraps its parameters in a message XML
 * document carrying ServerId. sendData attaches the session cookie, posts the text as ASCII,
 * captures the cookie from the first reply it reads and passes the body to parseResponse.
 * parseResponse fills an EWDCommunicationResponse from the first page, response, message and
 * payload elements and all param elements, decoding a BASE64 payload through windows-1250.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Xml;
using System.IO;
using pl.com.mitaria.encoding;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using pl.com.mitaria.log;
using System.Threading;

namespace pl.com.mitaria.net.ewd
{
    /// <summary>
    /// Komunikacja poprzez HTTP z serwerem EWD.
    /// </summary>
    public class EWDCommunication : ICommunication
    {
        /// <summary>
        /// Page name the login servlet must report in its page element;
        /// initializeNewSessionOnServer treats any other name, or a missing one, as a refused
        /// login.
        /// </summary>
        private const string CON_LOGIN = "login";
        /// <summary>
        /// Relative command paths that sendData joins to Session.Host; login is posted first, and
        /// getclient second to obtain the client id.
        /// </summary>
        private const string CON_URI_LOGIN = "servlet/synch_auth/login";
        private const string CON_URI_GET_KLIENT = "servlet/synch/getclient";
        //Login parameter names
        private const string CON_LOGIN_LOGN = "FFFRAB0520akw";
        /// <summary>
        /// Form field names used by prepareLoginPostData: NWBR carries the user name, PASS the
        /// password, and ADD_DATA is added only when extra login data is non-empty.
        /// </summary>
        private const string CON_LOGIN_PASS = "FFFRAB0520pasw";
        private const string CON_LOGIN_NWBR = "FFFRAB0520login";
        private const string CON_LOGIN_ADD_DATA = "FFFRAB0520data";

        /// <summary>
        /// Page name that, in a reply without a RESULT param, makes SendLic(MessageBody) and
        /// SendMessage close the local session and throw SessionExpiredException.
        /// </summary>
        private const string STR_NO_SESSION = "nosession";

        /// <summary>
        /// Values of the response element's payload_format attribute, compared after ToUpper so
        /// "base64" and "BASE64" both match; a BASE64 payload's bytes are read as windows-1250
        /// text.
        /// </summary>
        private const string PAYLOAD_FORMAT_PLAIN = "PLAIN";
        private const string PAYLOAD_FORMAT_BASE64 = "BASE64";
        private const string ENCODING_WINDOWS1250 = "windows-1250";

        /// <summary>
        /// Assigned to every HttpWebRequest in sendData; when left null the request's Proxy is
        /// null, so no proxy is used.
        /// </summary>
        public IWebProxy WebProxy { get; set; }
        /// <summary>Ustanawia sesję komunikacyjną z serwerem.</summary>
        /// <param name="Host">Adres serwera EWD.</param>
        /// <param name="UserName">Nazwa użytkownika EWD.</param>
        /// <param name="Password">Hasło użytkownika EWD.</param>
        /// <param name="AdditionalData">Dodatkowe informacje przekazywane przy logowaniu</param>
        /// <returns>Sesja EWD</returns>
		public ISession Login(Uri Host, String UserName, String Password, String AdditionalData)
        {
          // Only host, user name and additional data are logged, before encoding; the password is
          // not part of this message.
          Log.DebugFormat("EWDCommunication.Login Creating session to host {0}, UserName {1}, AdditionalData {2}", Host, UserName, AdditionalData);

          // The session starts Closed with a fresh Guid and becomes Opened only after both server
          // calls succeed, so an exception leaves the caller without an opened session.
          EWDSession Session = new EWDSession(Host);
          //encode password
          Password = System.Web.HttpUtility.UrlEncode(Password);
          // URL-encoding keeps '&', '=' and spaces from breaking the form body, which
          // prepareLoginPostData joins by plain concatenation; for example, a password "a&b" is
          // sent as "a%26b". AdditionalData is not encoded here and goes in as given.
          UserName = System.Web.HttpUtility.UrlEncode(UserName);
          //inicjowanie sesji
          initializeNewSessionOnServer(Session, UserName, Password, AdditionalData);

          Log.DebugFormat("Session created successfully. Session = {0}", Session);
          // The returned session carries the cookie captured from the first reply and the client
          // id, and every later send relies on both.
          return Session;
        }
        /// <summary>Inicjalizuje nową sesję na serwerze. Ustawie state = opened</summary>
        /// <param name="Session">Otwarta sesja.</param>
        /// <param name="UserName">Login użytkownika.</param>
        /// <param name="Password">Hasło użytkownika.</param>
        /// <param name="AdditionalData">Dodatkowe informacje przekazywane przy logowaniu</param>
        protected void initializeNewSessionOnServer(EWDSession Session, String UserName, String Password, String AdditionalData)
        {
          Log.Debug("initializeNewSessionOnServer");
          //Zalogowanie użytkownika
          //Budujemy paczkę do logowania
          EWDCommunicationRequestData RequestData = new EWDCommunicationRequestData();
          // WaitForResponse is true because the page name must be checked. Because Cookie is still
          // null, sendData also stores the Set-Cookie header from this first reply on the session.
          RequestData.PostData = prepareLoginPostData(UserName, Password, AdditionalData);
          RequestData.CommandUri = CON_URI_LOGIN;
          EWDCommunicationResponse ResponseData = new EWDCommunicationResponse();
          //Wysyłamy do serwera
          ResponseData = sendData(Session, RequestData, true);
          // With no page element, PageAttribName stays null, and that counts as a failure just
          // like a name other than "login". The Opened check keeps Close from throwing
          // InvalidOperationException on a session that is still Closed.
          if ((ResponseData.PageAttribName == null) ||
              (!ResponseData.PageAttribName.Equals(CON_LOGIN)))
          {
            //Błędne informacje o zalogowaniu
            if (Session.State == SessionState.Opened)
              Session.Close();
            throw new Exception("Nie udało się zalogować użytkownika do serwisu EWD");
          }

          //Pobranie klient_id
          RequestData = new EWDCommunicationRequestData();
          // The same credentials are posted again, this time to the getclient servlet; this
          // request already carries the cookie captured from the login reply.
          RequestData.PostData = prepareLoginPostData(UserName, Password, AdditionalData);
          RequestData.CommandUri = CON_URI_GET_KLIENT;

          //Wysyłamy do serwera
          EWDCommunicationResponse SecondResponseData = sendData(Session, RequestData, true);

          // An absent or empty payload means no client id was returned; the session stays Closed
          // and this exception reaches Login's caller.
          if ((SecondResponseData.PayLoad == null) || (SecondResponseData.PayLoad.Length <= 0))
          {
            throw new Exception("Serwer EWD nie zwrócił poprawnego klient_id");
          }

          //odbiór klient_id
          Session.ServerId = SecondResponseData.PayLoad;
          //zakończenie
          Session.Open();
        }

        /// <summary>Przygotowuje dane żądania POST dla serwera EWD na podstawie danych logowania.</summary>
				/// <param name="UserName">Nazwa użytkownika EWD.</param>
				/// <param name="Password">Hasło użytkownika EWD.</param>
				/// <param name="AdditionalData">Dodatkowe informacje przekazywane przy logowaniu</param>
				/// <returns>Poprawny tekst dla postdata dla serwera EWD.</returns>
        protected static String prepareLoginPostData(String UserName, String Password, String AdditionalData)
        {
            // Produces "NWBR=user&PASS=pass", plus "&ADD_DATA=data" when AdditionalData is
            // non-empty (each name standing for its constant). Values are appended as given, so
            // any encoding must happen before the call.
            StringBuilder SBuilder = new StringBuilder();
            SBuilder.Append(CON_LOGIN_NWBR + "=" + UserName + "&" + CON_LOGIN_PASS + "=" + Password);
            if (!String.IsNullOrEmpty(AdditionalData))
              SBuilder.Append("&" + CON_LOGIN_ADD_DATA + "=" + AdditionalData);
            return SBuilder.ToString();
        }

        /// <summary>Analizuje odpowiedź z serwera EWD.</summary>
        /// <param name="ResponseFromServer">String zawierający odpowiedź z serwera EWD.</param>
        /// <returns>Obiekt zawierający analizę odpowiedzi z serwera.</returns>
        protected EWDCommunicationResponse parseResponse(String ResponseFromServer)
        {
          // Stays null when there is no response element, and a non-empty payload then ends in
          // ArgumentNullException further down.
          string PayLoadFormat = null;
          Log.DebugFormat("Response received. Beginig of parsing response:\r\n{0}", ResponseFromServer);
          EWDCommunicationResponse EWDResponseData = new EWDCommunicationResponse();
          EWDResponseData.RawServerResponse = ResponseFromServer;
          // With a null XmlResolver, LoadXml does not fetch external DTDs or entities. Malformed
          // XML makes LoadXml throw, and the exception propagates out of sendData.
          XmlDocument doc = new XmlDocument()
          {
            XmlResolver = null
          };
          doc.LoadXml(ResponseFromServer);

          // Only the first element of each tag name is read, at any depth. GetAttribute returns ""
          // for a missing attribute, so a page element without a name attribute yields "" rather
          // than null.
          XmlNodeList nodes = doc.GetElementsByTagName("page");
          XmlElement element = (XmlElement)nodes.Item(0);
          if (element != null)
          {
              EWDResponseData.PageAttribName = element.GetAttribute("name");
              EWDResponseData.PageAttribDesc = element.GetAttribute("desc");
          }
          nodes = doc.GetElementsByTagName("response");
          element = (XmlElement)nodes.Item(0);
          if (element != null)
          {
              EWDResponseData.ResponseAttribDate = element.GetAttribute("date");
              PayLoadFormat = element.GetAttribute("payload_format");
          }
          // Message text is appended to the page description. If a page element existed, the
          // description is at least "", so concatenation happens; otherwise the message text alone
          // becomes the description.
          nodes = doc.GetElementsByTagName("message");
          element = (XmlElement)nodes.Item(0);
          if (element != null)
          {
            if (EWDResponseData.PageAttribDesc == null)            
              EWDResponseData.PageAttribDesc = element.InnerText;            
            else
              EWDResponseData.PageAttribDesc +=  element.InnerText;
          }

          nodes = doc.GetElementsByTagName("payload");
          element = (XmlElement)nodes.Item(0);
          if (element != null)
          {
              EWDResponseData.PayLoad = element.InnerText;
          }

          // Every param element is scanned with case-sensitive name matching, and a later param of
          // the same name overwrites an earlier one. Names other than STATUS, NLGS, INFO and
          // RESULT are ignored.
          nodes = doc.GetElementsByTagName("param");
          for (int i = 0; i < nodes.Count; i++)
          {
              element = (XmlElement)nodes.Item(i);
              if (element != null)
              {
                  if (element.GetAttribute("name").Equals("STATUS"))
                      EWDResponseData.PayLoadParamsAttribStatus = element.GetAttribute("value");
                  if (element.GetAttribute("name").Equals("NLGS"))
                      EWDResponseData.PayLoadParamsAttribNLGS = element.GetAttribute("value");
                  if (element.GetAttribute("name").Equals("INFO"))
                      EWDResponseData.PayLoadParamsAttribInfo = element.GetAttribute("value");
                  if (element.GetAttribute("name").Equals("RESULT"))
                      EWDResponseData.PayLoadParamsAttribResult = element.GetAttribute("value");
              }
          }

          // The format is checked only for a non-empty payload; a missing or empty payload returns
          // without any format check.
          if ((EWDResponseData.PayLoad != null) &&
              (EWDResponseData.PayLoad.Length > 0))
          {
            if (!String.IsNullOrEmpty(PayLoadFormat))
            {
              // A PLAIN payload returns unchanged. A BASE64 payload is decoded to bytes and read
              // as windows-1250; for example, "QUJD" gives bytes 41 42 43, which read as "ABC".
              if (PayLoadFormat.ToUpper().Equals(PAYLOAD_FORMAT_PLAIN))
                return EWDResponseData;
              else if (PayLoadFormat.ToUpper().Equals(PAYLOAD_FORMAT_BASE64))
              {
                Byte[] tmpDec = Convert.FromBase64String(EWDResponseData.PayLoad);
                EWDResponseData.PayLoad = Encoding.GetEncoding(ENCODING_WINDOWS1250).GetString(tmpDec);
              }
              else
              {
                // Any other format name throws, so supporting a new payload format needs its own
                // branch here.
                throw new Exception(String.Format("Odpowiedź zakodowana w nieznanym formacie.\r\nNazwa formatu: {0}", PayLoadFormat));
              }
            }
            else
              throw new ArgumentNullException("payloadFormat", "Payload format was not set in message");
          }
          return EWDResponseData;
        }

        /// <summary>
        /// Copies in 2000-byte chunks until Read returns 0, writing only the len bytes actually
        /// read, then flushes; neither stream is closed.
        /// </summary>
        protected static void copyStream(Stream input, Stream output)
        {
          byte[] buffer = new byte[2000];
          int len;
          while ((len = input.Read(buffer, 0, 2000)) > 0)
            output.Write(buffer, 0, len);
          output.Flush();
        }

        /// <summary>Wysyła pakiet danych do serwera EWD.</summary>
        /// <param name="Data">Dane do wysłania w standardowej paczce.</param>
        /// <returns>Odpowiedź z serwera EWD.</returns>
        protected EWDCommunicationResponse sendData(EWDSession Session, EWDCommunicationRequestData Data, bool WaitForResponse)
        {
            Log.DebugFormat("Sending data in session = {0}. WaitForResponse = {1}", Session, WaitForResponse);
            String FullPath = Session.Host.OriginalString + Data.CommandUri;
            if (!Data.CommandUri.StartsWith("/"))
                FullPath = Session.Host.OriginalString + "/" + Data.CommandUri;

            Log.DebugFormat("Combined url = {0}", FullPath);
            //Tworzenie połączenia
            HttpWebRequest HttpRequest = (HttpWebRequest)WebRequest.Create(FullPath);
            HttpWebResponse HttpResponse = null;
            StreamReader Reader = null;
            HttpRequest.Method = "POST";
            // Disabling Expect100Continue sends the body together with the headers instead of
            // waiting for a 100 Continue reply. The 60000 ms timeout (60 s) covers both
            // GetRequestStream and GetResponse.
            HttpRequest.ServicePoint.Expect100Continue = false;
            HttpRequest.Timeout = 60000;
            HttpRequest.Proxy = WebProxy;
            Log.DebugFormat("Used proxy = {0}", HttpRequest.Proxy);
            HttpRequest.UserAgent = "DORTANEX";
            HttpRequest.KeepAlive = true;
            HttpRequest.Headers.Set("Pragma", "no-cache");
            // The cookie exists only after a reply has been read, so the first login request goes
            // out without a Cookie header and later requests carry it raw.
            if (Session.Cookie != null)
            {
                Log.DebugFormat("Setting session cookie on header {0}", Session.Cookie);
                HttpRequest.Headers.Set("Cookie", Session.Cookie);
            }
            HttpRequest.ContentType = "application/x-www-form-urlencoded";

            String PostData = Data.PostData;
            Log.DebugFormat("Sending postdata, length {0}", PostData == null ? 0 : PostData.Length);
            try
            {
              // Encoding.ASCII replaces every non-ASCII character with '?', so bodies must be pure
              // ASCII; this is why message bodies with local text arrive here base64-encoded. A
              // null PostData makes GetBytes throw ArgumentNullException.
              byte[] PostDataByte = Encoding.ASCII.GetBytes(PostData);

              HttpRequest.AllowWriteStreamBuffering = true;
              // The request stream is closed in its own finally so the body is complete before
              // GetResponse runs.
              Stream HttpRequestStream = HttpRequest.GetRequestStream();
              try
              {
                HttpRequestStream.Write(PostDataByte, 0, PostDataByte.Length);
              }
              finally
              {
                HttpRequestStream.Close();
              }


              // Without WaitForResponse, GetResponse is not called: nothing is parsed, no cookie
              // is captured and null is returned, which the send methods turn into "".
              if (WaitForResponse)
              {
                HttpResponse = (HttpWebResponse)HttpRequest.GetResponse();

                // The body is always decoded as iso-8859-2, whatever charset the server declares.
                Reader = new StreamReader(HttpResponse.GetResponseStream(), Encoding.GetEncoding("iso-8859-2"));
                // The cookie is taken only from the first reply that is read; later Set-Cookie
                // headers are ignored. The spaces before the Path and Secure attributes become
                // %20, so "id=x; Path=/" becomes "id=x;%20Path=/".
                if (Session.Cookie == null)
                {
                    // Wyciągnij cookies z odpowiedzi
                    Session.Cookie = HttpResponse.GetResponseHeader("Set-Cookie");
                    // Niestety .NET framework nie zastepuje znakow ' ; '
                    Session.Cookie = Session.Cookie.Replace("; Path", ";%20Path");
                    Session.Cookie = Session.Cookie.Replace("; Secure", ";%20Secure");
                    // Usuniecie spacji z prawej strony
                    Session.Cookie = Session.Cookie.Trim();
                    Log.DebugFormat("Setting cookie on session {0}", Session.Cookie);
                }

                Log.Debug("Receiving response...");
                // The whole body is read before parsing. Parse exceptions propagate only after the
                // finally block closes the response and the reader.
                String FullResponse = Reader.ReadToEnd();
                EWDCommunicationResponse MessageParsed = parseResponse(FullResponse);

                Log.Debug("Converting from mazovia > win1250 > unicode");
                UnicodeConverter uc = new UnicodeConverter();

                if (MessageParsed != null)
                    Log.Debug("Response was received succesfully");

                return MessageParsed;
              }
              else
              {
                Log.Debug("We are'nt waiting for response. Exiting from sending data");
                return null;
              }
            }
            finally
            {
              // These run on the success path, the no-wait path and every exception path, so the
              // connection is released in all cases.
              if (HttpResponse != null)
                HttpResponse.Close();

              if (Reader != null)
                Reader.Close();
            }
        }

        /// <summary>
        /// Implements the interface method by forwarding to the overload below with no log
        /// callback.
        /// </summary>
        public String SendListLic(ISession Session, bool WaitForResponse)
        {
            return SendListLic(Session, WaitForResponse, null);
        }

        public String SendListLic(ISession Session, bool WaitForResponse, Action<EWDCommunicationResponse> externalLog = null)
        {
            // The session must be Opened; a closed or null session throws before anything is sent.
            if ((Session == null) || (Session.State != SessionState.Opened))
                throw new Exception("Session is not opened. First log in to server.");

            EWDSession EWDSes = Session as EWDSession;
            EWDCommunicationRequestData RequestData = new EWDCommunicationRequestData();
            RequestData.CommandUri = "servlet/synch/send";
            // Builds a fixed GET_LIC_LIST request with NLIC -1 and the client id from Login. The
            // date is local time in yyyy-MM-dd HH:mm:ss format, and FileName is not set on this
            // new request, so the name attribute is empty.
            String PayloadParams = "<payload_params>\r\n" +
                                    "                            <param name = 'NPRD' value = '65' />\r\n" +
                                    "                            <param name = 'NLIC' value = '-1' />\r\n" +
                                    "                            <param name = 'SCHEMAT' value = '' />\r\n" +
                                    "                            <param name = 'SRVNAZW' value = '' />\r\n" +
                                    "                            <param name = 'IDSP' value = '' />\r\n" +
                                    "                            <param name = 'DEMO' value = 'T' />\r\n" +
                                    "                            </payload_params>";

            RequestData.PostData = "<?xml version='1.0' encoding='WINDOWS-1250'?>" +
                                   "<message id='1' client_id='" + EWDSes.ServerId + "' date='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' package='pl.mitaria.synch.plic' type='GET_LIC_LIST' version='1' payload_format='payloadFormat' name='" + RequestData.FileName + "' >" +
                                   PayloadParams +
                                   "</message>";

            EWDCommunicationResponse MessageParsed = sendData(EWDSes, RequestData, WaitForResponse);

            // The callback gets the parsed response before the payload is returned, or null when
            // WaitForResponse is false.
            if (externalLog != null)
                externalLog(MessageParsed);


            if (!WaitForResponse) return "";

            // Response

            return MessageParsed.PayLoad;

        }

        /// <summary>
        /// Performs the same exchange as SendListLic, but with type GET_LIC and aNLIC in the NLIC
        /// param; for example, aNLIC 12 sends value = '12'. The returned string is the payload that
        /// parseResponse produced.
        /// </summary>
        public String SendLic(ISession Session, bool WaitForResponse, int aNLIC, Action<EWDCommunicationResponse> externalLog = null)
        {
            if ((Session == null) || (Session.State != SessionState.Opened))
                throw new Exception("Sesja nie jest otwarta.");

            EWDSession EWDSes = Session as EWDSession;
            EWDCommunicationRequestData RequestData = new EWDCommunicationRequestData();
            RequestData.CommandUri = "servlet/synch/send";
            String PayloadParams = "<payload_params>" +
                                    "<param name = 'NPRD' value = '65' />" +
                                    "<param name = 'NLIC' value = '"+aNLIC.ToString()+"' />"+
                                    "<param name = 'SCHEMAT' value = '' />" +
                                    "<param name = 'SRVNAZW' value = '' />" +
                                    "<param name = 'IDSP' value = '' />" +
                                    "<param name = 'DEMO' value = 'T' />" +
                                    "</payload_params>";

            RequestData.PostData = "<?xml version='1.0' encoding='WINDOWS-1250'?>" +
                                   "<message id='1' client_id='" + EWDSes.ServerId + "' date='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' package='pl.mitaria.synch.plic' type='GET_LIC' version='1' payload_format='base64' name='" + RequestData.FileName + "' >" +
                                   PayloadParams +
                                   "</message>";

            EWDCommunicationResponse MessageParsed = sendData(EWDSes, RequestData, WaitForResponse);

            if (externalLog != null)
                externalLog(MessageParsed);

            if (!WaitForResponse) return "";

            // Response

            return MessageParsed.PayLoad;

        }

        /// <summary>
        /// Wysyła message do EWD.
        /// </summary>
        /// <param name="Session">Sesja EWD.</param>
        /// <param name="MessageBody">Typ paczki EWD.</param>
        /// <returns>Odpowiedź z serwera EWD.</returns>
        public String SendLic(ISession Session, String MessageBody, bool WaitForResponse)
        {
            // Without an opened session this throws before MessageBody is converted or anything is
            // sent.
            if ((Session == null) || (Session.State != SessionState.Opened))
                throw new Exception("Session is not opened. First log in to server.");

            EWDSession EWDSes = Session as EWDSession;
            EWDCommunicationRequestData RequestData = new EWDCommunicationRequestData();
            RequestData.CommandUri = "servlet/synch/send";
            String PayloadParams = "<payload_params>" +
                                    "<param name = 'RESPONSE_PAYLOAD_FORMAT' value = 'base64' />" +
                                   "</payload_params>";

            UnicodeConverter unicodeConverter = new UnicodeConverter();
            // MessageBody is converted to windows-1250 bytes and placed base64-encoded in a CDATA
            // payload, so local characters survive the ASCII-only post in sendData.
            Byte[] dokumentWin1250 = unicodeConverter.UnicodeToWin1250(MessageBody);

            RequestData.PostData = "<?xml version='1.0' encoding='WINDOWS-1250'?>" +
                                   "<message id='1' client_id='" + EWDSes.ServerId + "' date='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' package='pl.mitaria.synch.hshr' type='PUT_ZAMOWIENIE' version='1' payload_format='base64' name='" + RequestData.FileName + "' >" +
                                   "<payload><![CDATA[" + System.Convert.ToBase64String(dokumentWin1250,0,dokumentWin1250.Length) + "]]></payload>" +
                                   PayloadParams +
                                   "</message>";

            EWDCommunicationResponse MessageParsed = sendData(EWDSes, RequestData, WaitForResponse);

            // Response
            if (!WaitForResponse) return "";

            // Check for correct session
            if (MessageParsed.PayLoadParamsAttribResult == null)
            {
                // When there is no RESULT param, a page named nosession closes the local session
                // and throws SessionExpiredException. Any other page throws ResultNullEwdException
                // carrying the response, this instance and the session.
                if (!String.IsNullOrEmpty(MessageParsed.PageAttribName) &&
                    MessageParsed.PageAttribName.Equals(STR_NO_SESSION))
                {
                    // session is not open. It should be closed
                    EWDSes.Close();
                    throw new SessionExpiredException(EWDSes);
                }
                else
                    throw new ResultNullEwdException(MessageParsed) { Communication = this, Session = EWDSes };
            }
            else if (MessageParsed.PayLoadParamsAttribResult != null && MessageParsed.PayLoadParamsAttribResult.Equals("OK") == false)
            {
                // A RESULT other than "OK" (compared case-sensitively) throws and carries the
                // server's value as ServerResult.
                throw new WrongResultEWDException(MessageParsed, MessageParsed.PayLoadParamsAttribResult) { Communication = this, Session = EWDSes };
            }
            else if (MessageParsed.PayLoadParamsAttribResult != null && MessageParsed.PayLoadParamsAttribResult.Equals("OK") && MessageParsed.PayLoadParamsAttribStatus != null && MessageParsed.PayLoadParamsAttribStatus.Equals("3") == false)
            {
                // When RESULT is OK and STATUS is present but not "3", a text summary built from
                // the description and INFO is returned instead of the payload. RESULT OK with
                // STATUS "3", or with no STATUS, falls through to the payload.
                return "Pobieranie licencji.\r\n" + MessageParsed.PageAttribDesc + ".\r\n" + MessageParsed.PayLoadParamsAttribInfo + ".\r\nStatus='OK'";
            }

            // Reached only when RESULT is OK and STATUS is "3" or absent; the payload is the
            // decoded text from parseResponse.
            return MessageParsed.PayLoad;
        }

        /// <summary>
        /// Wysyła message do EWD.
        /// </summary>
        /// <param name="Session">Sesja EWD.</param>
        /// <param name="MessageBody">Typ paczki EWD.</param>
        /// <returns>Odpowiedź z serwera EWD.</returns>
        public String SendMessage(ISession Session, String MessageBody, bool WaitForResponse)
        {
            // Performs the same exchange and result checks as SendLic(MessageBody); only the
            // leading text of the OK summary differs.
            if ((Session == null) || (Session.State != SessionState.Opened))
                throw new Exception("Session is not opened. First log in to server.");

            EWDSession EWDSes = Session as EWDSession;
            EWDCommunicationRequestData RequestData = new EWDCommunicationRequestData();
            RequestData.CommandUri = "servlet/synch/send";
            String PayloadParams = "<payload_params>" +
                                    "<param name = 'RESPONSE_PAYLOAD_FORMAT' value = 'base64' />" +
                                   "</payload_params>";

            UnicodeConverter unicodeConverter = new UnicodeConverter();
            Byte[] dokumentWin1250 = unicodeConverter.UnicodeToWin1250(MessageBody);

            RequestData.PostData = "<?xml version='1.0' encoding='WINDOWS-1250'?>" +
                                   "<message id='1' client_id='" + EWDSes.ServerId + "' date='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' package='pl.mitaria.synch.hshr' type='PUT_ZAMOWIENIE' version='1' payload_format='base64' name='" + RequestData.FileName + "' >" +
                                   "<payload><![CDATA[" + System.Convert.ToBase64String(dokumentWin1250, 0, dokumentWin1250.Length) + "]]></payload>" +
                                   PayloadParams +
                                   "</message>";

            EWDCommunicationResponse MessageParsed = sendData(EWDSes, RequestData, WaitForResponse);

            // Response
            if (!WaitForResponse) return "";

            // Check for correct session
            if (MessageParsed.PayLoadParamsAttribResult == null)
            {
                // No RESULT param: a nosession page closes the session and signals expiry, and any
                // other reply throws ResultNullEwdException.
                if (!String.IsNullOrEmpty(MessageParsed.PageAttribName) &&
                    MessageParsed.PageAttribName.Equals(STR_NO_SESSION))
                {
                    // session is not open. It should be closed
                    EWDSes.Close();
                    throw new SessionExpiredException(EWDSes);
                }
                else
                    throw new ResultNullEwdException(MessageParsed) { Communication = this, Session = EWDSes };
            }
            else if (MessageParsed.PayLoadParamsAttribResult != null && MessageParsed.PayLoadParamsAttribResult.Equals("OK") == false)
            {
                // A RESULT other than "OK" throws with the server's value.
                throw new WrongResultEWDException(MessageParsed, MessageParsed.PayLoadParamsAttribResult) { Communication = this, Session = EWDSes };
            }
            else if (MessageParsed.PayLoadParamsAttribResult != null && MessageParsed.PayLoadParamsAttribResult.Equals("OK") && MessageParsed.PayLoadParamsAttribStatus != null && MessageParsed.PayLoadParamsAttribStatus.Equals("3") == false)
            {
                // When STATUS is present and not "3", a text summary is returned instead of the
                // payload.
                return "Obsługa zamówienia(EWD).\r\n" + MessageParsed.PageAttribDesc + ".\r\n" + MessageParsed.PayLoadParamsAttribInfo + ".\r\nStatus='OK'";
            }

            return MessageParsed.PayLoad;
        }
    }

    /// <summary>
    /// Input to sendData: CommandUri is joined to the session host and PostData is the body.
    /// FileName only fills the name attribute of the message XML.
    /// </summary>
    public class EWDCommunicationRequestData
    {
        public String FileName { get; set; }
        public String CommandUri { get; set; }
        public String PostData { get; set; }
    }

    /// <summary>
    /// Parsed server reply built by parseResponse. Param-based fields stay null when the param is
    /// absent, and page fields become "" when a page element lacks the attribute.
    /// </summary>
    public class EWDCommunicationResponse
    {
        public EWDCommunicationResponse()
        {
        }

        public String PayLoadParamsAttribResult { get; set; }
        public String PayLoadParamsAttribInfo { get; set; }
        public String PayLoadParamsAttribNLGS { get; set; }
        public String PayLoadParamsAttribStatus { get; set; }
        public String PayLoad { get; set; }
        public String ResponseAttribDate { get; set; }
        public String PageAttribDesc { get; set; }
        public String PageAttribName { get; set; }
        public String PageMessage { get; set; }
        public String RawServerResponse { get; set; }
        /// <summary>
        /// Lists the parsed fields and the raw reply, one per line, for debug logs.
        /// </summary>
        public override String ToString()
        {
            StringBuilder SBuilder = new StringBuilder();
            SBuilder.Append("EWDCommunicationResponse. \r\n");
            SBuilder.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, "PayLoadParamsAttribResult: {0}\r\n", PayLoadParamsAttribResult);
            SBuilder.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, "PayLoadParamsAttribInfo: {0}\r\n", PayLoadParamsAttribInfo);
            SBuilder.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, "PayLoadParamsAttribNLGS: {0}\r\n", PayLoadParamsAttribNLGS);
            SBuilder.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, "PayLoad: {0}\r\n", PayLoad);
            SBuilder.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, "ResponseAttribDate: {0}\r\n", ResponseAttribDate);
            SBuilder.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, "PageAttribDesc: {0}\r\n", PageAttribDesc);
            SBuilder.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, "PageAttribName: {0}\r\n", PageAttribName);
            SBuilder.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, "RawServerResponse: {0}\r\n", RawServerResponse);
            return SBuilder.ToString();
        }
    }
}
