/*
 * Logs in to an iRap server over HTTP POST and then exchanges XML messages with it under a session
 * cookie. Login builds an EWDSession and registers it with two posts in order: the login servlet,
 * then the client-id servlet. The returned client id, the credentials and the cookie are stored on
 * the session before it is opened. SendDocument and Send wrap a payload in a message envelope and
 * post it through SendData, which handles the request, cookie capture and response decoding.
 * ParseResponse turns the XML reply into an EWDCommunicationResponse. The sending methods then map
 * its page name and RESULT parameter to a return string or a specific exception.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Text;
using System.Xml;
using System.Web;
using pl.com.mitaria.log;
using pl.com.mitaria.encoding;
using System.Security.Cryptography.X509Certificates;

namespace pl.com.mitaria.net.ewd
{
    #region CLASS IRAPCommunicaton

    /// <summary>
    /// <para>
    /// <code><para>Cel:</para></code>
    /// </para>
    /// <para>
    /// <code><para>  Logowanie i wysyłanie komunikatów do systemu IRAP w sposób EWD  </para></code>
    /// </para>
    /// <para>
    /// <code><para>Opis działania:</para></code>
    /// </para>
    /// <para>
    /// <code><para>  Login(host, login, hasło) - logowanie do systemu IRap,  </para></code>
    /// </para>
    /// <para>
    /// <code><para>                                (zwraca <code>ISession</code>)</para></code>
    /// </para>
    /// <para>
    /// <code><para>  Send(session, komunikat typu 'tekst',</para></code>
    /// </para>
    /// <para>
    /// <code><para>  zwraca string.</para></code>
    /// </para>
    /// <para>
    /// <code><para>Uwagi:</para></code>
    /// </para>
    /// <para>
    /// <code><para>  alternatywnym rozwiązaniem jest SendDocument</para></code>
    /// </para>
    /// </summary>

    public class IRAPCommunicaton : ICommunication
	{
		/// <summary>
		/// Page name the login servlet must return for InitializeNewSessionOnServer to accept the
		/// login.
		/// </summary>
		private const string CON_LOGIN = "login";
		private const string CON_URI_LOGIN = "servlet/synch_auth/login";
		private const string CON_URI_GET_KLIENT = "servlet/synch/getclient";
		private const string CON_LOGIN_LOGN = "FFFRAB0520akw";
		private const string CON_LOGIN_PASS = "FFFRAB0520pasw";
		private const string CON_LOGIN_NWBR = "FFFRAB0520login";
		private const string CON_LOGIN_ADD_DATA = "FFFRAB0520data";
		/// <summary>
		/// Page name that marks an expired server session; both sending methods turn it into
		/// SessionExpiredException.
		/// </summary>
		private const string STR_NO_SESSION = "nosession";

		/// <summary>
		/// Payload format names, compared with the upper-cased payload_format attribute in
		/// ParseResponse.
		/// </summary>
		private const string PAYLOAD_FORMAT_PLAIN = "PLAIN";
		private const string PAYLOAD_FORMAT_BASE64 = "BASE64";

		private const string ENCODING_WINDOWS1250 = "windows-1250";
	
		/// <summary>
		/// Set by CreateEwdSession to the host name of the most recent https login.
		/// </summary>
		private static string ignoredSslIrapHost = null;


        /// <summary>
        /// Proxy assigned to every request built in SendData; when left null, requests go out
        /// without a proxy.
        /// </summary>
        public IWebProxy WebProxy
        {
            get;
            set;
        }

		// Logowanie użytkownika
		public ISession Login(Uri host, string userName, string password, string additionalData)
		{
			// Delegates entirely to CreateEwdSession, so failures arrive as EWDException or as the
			// login exceptions thrown during registration.
			return CreateEwdSession(host, userName, password, additionalData);
		}

        /// <summary>
        /// Certificate check used for https hosts: it accepts only when there are no policy errors;
        /// otherwise it writes the error flags to the console and rejects the connection.
        /// </summary>
        public static bool ValidateServerCertificate(
                                                object sender,
                                                X509Certificate certificate,
                                                X509Chain chain,
                                                System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
			if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
			{
				return true;
			}
			Console.WriteLine("Certificate error: {0}", sslPolicyErrors);
			return false;
        }
        

		// Utworzenie sesji EWD z domyślnymi ustawieniami
		public EWDSession CreateEwdSession(Uri host, string userName, string password, string additionalData = "")
		{
            try
            {
				// ServicePointManager's callback is process-wide, so once an https login runs,
				// every HTTPS request in the process goes through ValidateServerCertificate.
				if (host.Scheme == Uri.UriSchemeHttps)
				{
					ignoredSslIrapHost = host.Host;
					ServicePointManager.ServerCertificateValidationCallback =
						new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
				}
                
				// The session starts with only the host; cookie, ServerId, credentials and the
				// opened state are filled in by InitializeNewSessionOnServer.
				EWDSession session = new EWDSession(host);

                InitializeNewSessionOnServer(session, userName, password, additionalData);
                return session;
            }
            catch (WebException wex)
            {
                // Only WebException is translated here: a connect failure gets its own message,
                // and any other web error a general one, with the original kept as inner
                // exception; login exceptions pass through unchanged.
                string msg = null;
                if (wex.Status == WebExceptionStatus.ConnectFailure)
                {
                    msg = "Nie można nawiązać połączenia z usługą iRap";
                }
                else
                {
                    msg = "Wystąpił błąd podczas nawiązywania połączenia z usługą iRap";
                }
                throw new EWDException(msg, wex);
            }
            
        }

        // Wysyłanie licencji klienta
        public string SendListLic(ISession Session, bool WaitForResponse)
        {
            return SendListLic(Session, WaitForResponse, null);
        }

        // Wysyłanie licencji klienta
        public string SendListLic(ISession Session, bool WaitForResponse,Action<string> externalLog = null)
        {
            string aLicenceSpecialKey = String.Empty;
            return aLicenceSpecialKey;
        }

		// Rejestracja sesji na serwerze
		private void InitializeNewSessionOnServer(EWDSession session, string userName, string password, string additionalData)
		{
			// Registration is two posts in fixed order; SendData stores the first reply's
			// Set-Cookie on the session and sends it with the second, so the client-id lookup must
			// come after login.
			EWDCommunicationRequestData requestData = new EWDCommunicationRequestData();

			requestData.PostData = PrepareLoginPostData(userName, password, additionalData);
			requestData.CommandUri = CON_URI_LOGIN;

			EWDCommunicationResponse response = new EWDCommunicationResponse();

			// A timeout of 1 gives each login request a 60-second limit instead of SendData's
			// five-minute default.
			response = SendData(session, requestData, true, 1);

			// Success requires the page element to be named "login"; otherwise an already-opened
			// session is closed and the error carries the server's message on a new line.
			if (response.PageAttribName == null || !response.PageAttribName.Equals(CON_LOGIN))
			{
				if (session.State == SessionState.Opened)
					session.Close();

				string loginResp = "Nie udało się zalogować użytkownika";
				if (!string.IsNullOrEmpty(response.PageMessage))
					loginResp += "\n" + response.PageMessage;

				throw new LoginErrorEWDException(loginResp);
			}


			requestData = new EWDCommunicationRequestData();

			// The same form body is posted again, this time to the client-id servlet.
			requestData.PostData = PrepareLoginPostData(userName, password, additionalData);
			requestData.CommandUri = CON_URI_GET_KLIENT;

			EWDCommunicationResponse response1 = SendData(session, requestData, true, 1);

			// The client id is the whole payload text; a missing or empty payload aborts the
			// login.
			if (response1.PayLoad == null || response1.PayLoad.Length <= 0)
				throw new Exception("Logowanie. Serwer iRap nie zwrócił poprawnego klient_id");

			// Credentials are kept because Send rebuilds the cookie from UserName and Password on
			// every call.
			session.ServerId = response1.PayLoad;
			session.UserName = userName;
			session.Password = password;

			// Open comes last, so the Opened checks in Send and SendDocument pass only after both
			// posts succeeded.
			session.Open();
		}

		
		/// <summary>
		/// Builds the form-encoded login body with user name and password escaped and null turned
		/// into empty text; e.g. user "a b" and password "x&amp;y" are sent as a%20b and x%26y.
		/// </summary>
		private static string PrepareLoginPostData(string userName, string password, string additionalData)
		{
			StringBuilder message = new StringBuilder();

			message.Append("FFFRAB0520login=" + Uri.EscapeDataString(userName ?? string.Empty) + "&FFFRAB0520pasw=" + Uri.EscapeDataString(password ?? string.Empty));

			// additionalData is added only when non-empty and is appended exactly as given,
			// without the escaping applied to the other two fields.
			if (!string.IsNullOrEmpty(additionalData))
			{
				message.Append("&FFFRAB0520data=" + additionalData);
			}

			return message.ToString();
		}

		/// <summary>
		/// Reads the first page, response, message and payload elements found anywhere in the
		/// reply, plus every param element, into one response object; absent elements leave their
		/// fields null.
		/// </summary>
		private EWDCommunicationResponse ParseResponse(string responseFromServer)
		{
			string payloadFormat = null;
			EWDCommunicationResponse response = new EWDCommunicationResponse();
			response.RawServerResponse = responseFromServer;

			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
			// reply.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(responseFromServer);

			XmlNodeList xmlNodes = xmlDoc.GetElementsByTagName("page");
			XmlElement xmlElement = (XmlElement)xmlNodes.Item(0);

			if (xmlElement != null)
			{
				// GetAttribute returns an empty string for a missing attribute, so a page element
				// without a name gives "" rather than null.
				response.PageAttribName = xmlElement.GetAttribute("name");
				response.PageAttribDesc = xmlElement.GetAttribute("desc");
			}

			xmlNodes = xmlDoc.GetElementsByTagName("response");
			xmlElement = (XmlElement)xmlNodes.Item(0);

			if (xmlElement != null)
			{
				response.ResponseAttribDate = xmlElement.GetAttribute("date");
				payloadFormat = xmlElement.GetAttribute("payload_format");
			}

			xmlNodes = xmlDoc.GetElementsByTagName("message"); // error message
			xmlElement = (XmlElement)xmlNodes.Item(0);

			if (xmlElement != null)
			{
				// PageMessage gets the trimmed text, while the untrimmed text is appended to any
				// page desc with no separator.
				response.PageMessage = xmlElement.InnerText.Trim();

				if (response.PageAttribDesc == null)
					response.PageAttribDesc = xmlElement.InnerText;
				else
					response.PageAttribDesc += xmlElement.InnerText;
			}

			xmlNodes = xmlDoc.GetElementsByTagName("payload");
			xmlElement = (XmlElement)xmlNodes.Item(0);

			if (xmlElement != null)
			{
				response.PayLoad = xmlElement.InnerText;
			}

			// Params are matched by their name attribute against four known names; unknown names
			// are ignored, and a repeated name keeps the last value.
			xmlNodes = xmlDoc.GetElementsByTagName("param");

			for (int i = 0; i < xmlNodes.Count; i++)
			{
				xmlElement = (XmlElement)xmlNodes.Item(i);

				if (xmlElement != null)
				{
					if (xmlElement.GetAttribute("name").Equals("STATUS"))
					{
						response.PayLoadParamsAttribStatus = xmlElement.GetAttribute("value");
					}

					if (xmlElement.GetAttribute("name").Equals("NLGS"))
					{
						response.PayLoadParamsAttribNLGS = xmlElement.GetAttribute("value");
					}

					if (xmlElement.GetAttribute("name").Equals("INFO"))
					{
						response.PayLoadParamsAttribInfo = xmlElement.GetAttribute("value");
					}

					if (xmlElement.GetAttribute("name").Equals("RESULT"))
					{
						response.PayLoadParamsAttribResult = xmlElement.GetAttribute("value");
					}
				}
			}

			// Decoding runs only when a payload exists. PLAIN returns it unchanged, BASE64 decodes
			// it and reads it as windows-1250, and ZLIB64 leaves it as received. Any other format
			// throws, and so does a payload without a format. Matching ignores case through
			// ToUpper.
			if (!string.IsNullOrEmpty(response.PayLoad))
			{
				if (!string.IsNullOrEmpty(payloadFormat))
				{
                    if (payloadFormat.ToUpper().Equals(PAYLOAD_FORMAT_PLAIN))
                    {
                        return response;
                    }
                    else if (payloadFormat.ToUpper().Equals(PAYLOAD_FORMAT_BASE64))
					{
						// For example the payload "QUJD" decodes to bytes 0x41 0x42 0x43, read as
						// "ABC".
						byte[] rawPayload = Convert.FromBase64String(response.PayLoad);

						response.PayLoad = Encoding.GetEncoding(ENCODING_WINDOWS1250).GetString(rawPayload);
					}
                    else if (!payloadFormat.ToUpper().Equals("ZLIB64"))
					{
						throw new Exception(string.Format("Odpowiedź zakodowana w nieznanym formacie.\r\nNazwa formatu: {0}", payloadFormat));
					}
				}
				else
				{
					throw new ArgumentNullException("payloadFormat", "Payload format was not set in message");
				}
			}

			return response;
		}

		/// <summary>
		/// Posts one form request and, when waiting, reads and parses the reply. Without waiting it
		/// returns null, so callers must test waitForResponse before touching the result.
		/// </summary>
		private EWDCommunicationResponse SendData(EWDSession session, EWDCommunicationRequestData data, bool waitForResponse, int? timeout = null)
		{
			// A slash is inserted only when the command lacks a leading one, e.g. host text H and
			// command "servlet/synch/send" give H + "/servlet/synch/send".
			string uri = session.Host.OriginalString + data.CommandUri;
			if (!data.CommandUri.StartsWith("/"))
				uri = session.Host.OriginalString + "/" + data.CommandUri;

			HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(uri);
			HttpWebResponse webResponse = null;

			webRequest.Method = "POST";
			webRequest.ServicePoint.Expect100Continue = false;
			// The timeout argument counts minutes: null gives 5 × 60000 = 300000 ms, and 1 gives
			// 60000 ms.
			webRequest.Timeout = 60000 * (timeout ?? 5); //n*60s
			webRequest.Proxy = WebProxy;
			webRequest.UserAgent = "DORTANEX";
			webRequest.KeepAlive = true;
			webRequest.Headers.Set("Pragma", "no-cache");
			// Any cookie already on the session is sent, whether captured from an earlier reply or
			// set by Send or SendDocument.
			if (session.Cookie != null)
			{
				Log.Debug("Setting session cookie on header");
				webRequest.Headers.Set("Cookie", session.Cookie);
			}

			webRequest.ContentType = "application/x-www-form-urlencoded";

			string postData = data.PostData;
			// Encoding.ASCII turns every non-ASCII character into '?', so the body must stay
			// ASCII; SendDocument carries its text as base64 for that reason.
			byte[] byteArray = Encoding.ASCII.GetBytes(postData);

			webRequest.AllowWriteStreamBuffering = true;

			EWDCommunicationResponse response;

			try
			{
				using (Stream dataStream = webRequest.GetRequestStream())
				{
					dataStream.Write(byteArray, 0, byteArray.Length);
				}
				 
				if (waitForResponse)
				{
					webResponse = (HttpWebResponse)webRequest.GetResponse();

                    // Replies are read as iso-8859-2 unless the server names a charset that
                    // GetEncoding knows; an unknown name throws ArgumentException, which is
                    // swallowed to keep the default.
                    Encoding encoding = Encoding.GetEncoding("iso-8859-2");
                    try
                    {
                        if (!string.IsNullOrEmpty(webResponse.CharacterSet))
                        {
                            encoding = Encoding.GetEncoding(webResponse.CharacterSet);
                        }
                    }
                    catch (ArgumentException)
                    { }

					// Only the first reply on a session captures Set-Cookie; "; Path" and ";
					// Secure" are rewritten to ";%20Path" and ";%20Secure" before the string is
					// reused as the Cookie header.
					if(session.Cookie == null)
					{
						session.Cookie = webResponse.GetResponseHeader("Set-Cookie");
						session.Cookie = session.Cookie.Replace("; Path", ";%20Path");
						session.Cookie = session.Cookie.Replace("; Secure", ";%20Secure");
						session.Cookie = session.Cookie.Trim();
					}
					
					using (StreamReader responseStreamReader = new StreamReader(webResponse.GetResponseStream(), encoding))
					{ 
						string responseFromServer = responseStreamReader.ReadToEnd();

					    response = ParseResponse(responseFromServer);
                     }
                }
				else
					response = null;
			}


			finally
			{
				// The response is closed even when reading or parsing throws; errors from
				// GetResponse itself, such as a WebException for an HTTP error status, still reach
				// the caller.
				if (webResponse != null)
					webResponse.Close();
			}

			return response;
		}

        /// @cond
		public string SendDocument(ISession session, string messageBody, bool waitForResponse, string login, string haslo, Dictionary<string, string> parameters = null)
		{
			// A session of another type becomes null in the EWDSession overload and is rejected
			// there as not opened.
			return SendDocument(session as EWDSession, messageBody, waitForResponse, login, haslo, parameters);
		}
        /// @endcond

		public string SendDocument(EWDSession session, string messageBody, bool waitForResponse, string login, string haslo, Dictionary<string, string> parameters = null)
        {

      	    // Sends a text document as an OMNI_PUT_DOCUMENT message: the text becomes bytes
      	    // through UnicodeConverter, goes base64 into a CDATA payload, and carries a fixed
      	    // FILENAME parameter of plik.xml.
      	    if (session == null || session.State != SessionState.Opened)
            {
				throw new Exception("Session is not opened. First log in to server.");
            }

			EWDCommunicationRequestData requestData = new EWDCommunicationRequestData();

			requestData.CommandUri = "servlet/synch/send";
			requestData.FileName = "filename";
            
            // The captured cookie is replaced by one built from the login and haslo arguments and
            // the session's ServerId, not from the stored session credentials.
            session.Cookie = String.Format("ClientID={2}; passwd={0}; login={1}", haslo, login, session.ServerId);

			string payloadParams = "<payload_params>" +
							"<param name = 'FILENAME' value = 'plik.xml' />" +
							"</payload_params>";

			UnicodeConverter unicodeConverter = new UnicodeConverter();
			byte[] messageBytes = unicodeConverter.UnicodeToWin1250(messageBody);

			requestData.PostData = "<?xml version='1.0' encoding='WINDOWS-1250'?>" +
						"<message id='1' " +
						"client_id='" + session.ServerId + "' " +
                        "date='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                        "package='pl.mitaria.synch.omni' " +
                        "type='OMNI_PUT_DOCUMENT' " +
                        "version='1' " +
                        "payload_format='base64' " +
                        "name='" +
						requestData.FileName + "' " +
						">" +
						"<payload><![CDATA[" +
						Convert.ToBase64String(messageBytes,0,messageBytes.Length) +
						"]]></payload>" +
						payloadParams +
						"</message>";

			EWDCommunicationResponse response = SendData(session, requestData, waitForResponse);
			
            string output;
		    
            if (!waitForResponse)
            {
				output = "";
            }
            else
			{
				// Without RESULT, a "nosession" page closes the session and throws
				// SessionExpiredException, and anything else throws ResultNullEwdException; a
				// RESULT other than OK throws WrongResultEWDException.
				if (response.PayLoadParamsAttribResult == null)//wystąpił błąd
				{ 
					
					if (!string.IsNullOrEmpty(response.PageAttribName) && response.PageAttribName.Equals(STR_NO_SESSION))
					{
						session.Close();
						throw new SessionExpiredException(session);
					}
	                throw new ResultNullEwdException(response) { Communication = this, Session = session };
                }
				else if (response.PayLoadParamsAttribResult != null && !response.PayLoadParamsAttribResult.Equals("OK"))
                {
					throw new WrongResultEWDException(response, response.PayLoadParamsAttribResult) { Communication = this, Session = session };
                }
				else if (response.PayLoadParamsAttribResult != null && response.PayLoadParamsAttribResult.Equals("OK") &&
					response.PayLoadParamsAttribStatus != null)
				{
					// With RESULT OK and a STATUS present, a summary replaces the payload, e.g.
					// desc "D" and INFO "I" give lines "Obsługa zamówienia(EWD).", "D.", "I." and
					// "Status='OK'".
					output = "Obsługa zamówienia(EWD).\r\n" +
							response.PageAttribDesc + ".\r\n" +
							response.PayLoadParamsAttribInfo + ".\r\nStatus='OK'";
				}
				else
				{
					// RESULT OK without STATUS returns the decoded payload unchanged.
					output = response.PayLoad;
				}
            }
            return output;
        }

        /// @cond 
		public string Send(EWDSession session, string packageName, string messageType, string payloadFormat, string payload, Dictionary<string, string> parameters = null, bool waitForResponse = true, int? timeout = null)
		{
			// Generic send: the caller supplies package, type, payload format and an already
			// encoded payload, and the cookie is rebuilt from the session's stored UserName,
			// Password and ServerId.
			if (session == null || session.State != SessionState.Opened)
			{
				throw new Exception("Session is not opened. First log in to server.");
			}

			EWDCommunicationRequestData requestData = new EWDCommunicationRequestData();

			requestData.CommandUri = "servlet/synch/send";
			requestData.FileName = "filename";

			session.Cookie = String.Format("ClientID={2}; passwd={0}; login={1}", session.Password, session.UserName, session.ServerId);

			// Each entry becomes a param element with key and value inserted verbatim, e.g.
			// {"A":"1"} gives <param name='A' value='1' />; null parameters leave an empty
			// payload_params element.
			string payloadParams = "<payload_params>";
			if (parameters != null)
			{
				foreach (KeyValuePair<string, string> entry in parameters)
				{
					payloadParams += "<param name='" + entry.Key + "' value='" + entry.Value + "' />";
				}
			}
			payloadParams += "</payload_params>";

			requestData.PostData = "<?xml version='1.0' encoding='WINDOWS-1250'?>" +
						"<message id='1' " +
						"client_id='" + session.ServerId + "' " +
                        "date='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
						"package='" + packageName + "' " +
						"type='" + messageType + "' " +
						"version='1' " +
						"payload_format='" + payloadFormat + "' " +
						"name='" +
						requestData.FileName + "' " +
						">" +
						"<payload><![CDATA[" +
						payload + // payload should be encoded in the caller method
						"]]></payload>" +
						payloadParams +
						"</message>";

			EWDCommunicationResponse response = SendData(session, requestData, waitForResponse, timeout);
			
			string output;
            
            if (!waitForResponse)
            {
				output = "";
            }
            else
			{
				// An "error" page is checked before RESULT, so it raises EWDException with the
				// server message even when a RESULT parameter is present.
				if (!string.IsNullOrEmpty(response.PageAttribName) && response.PageAttribName.Equals("error"))
				{
					string message = "Błąd podczas obsługi komunikatu przez ApwIrap.";
					if (!string.IsNullOrEmpty(response.PageMessage))
						message += "\n" + response.PageMessage;
					
					throw new EWDException(message) { Communication = this, Session = session };
				}

				if (response.PayLoadParamsAttribResult == null)//wystąpił błąd
                {
					if (!string.IsNullOrEmpty(response.PageAttribName) && response.PageAttribName.Equals(STR_NO_SESSION))
					{
						session.Close();
						throw new SessionExpiredException(session);
					}
	                throw new ResultNullEwdException(response) { Communication = this, Session = session };
                }
                else if (response.PayLoadParamsAttribResult != null && !response.PayLoadParamsAttribResult.Equals("OK"))
                {
					// ERR gets a message with the INFO parameter appended; any other non-OK code
					// uses the constructor without a custom message.
					if(response.PayLoadParamsAttribResult.Equals("ERR"))
					{
						string message = "Błąd podczas obsługi komunikatu przez ApwIrap.";
						if (!string.IsNullOrEmpty(response.PayLoadParamsAttribInfo))
							message += "\n" + response.PayLoadParamsAttribInfo;
						
						throw new WrongResultEWDException(message, response, response.PayLoadParamsAttribResult) { Communication = this, Session = session };
					}
					else
						throw new WrongResultEWDException(response, response.PayLoadParamsAttribResult) { Communication = this, Session = session };
                }
                else
                {
                    // Unlike SendDocument, an OK result returns the decoded payload whether or not
                    // STATUS is present.
                    output = response.PayLoad;
                }
          }
          return output;
        }
    }
    #endregion

}
