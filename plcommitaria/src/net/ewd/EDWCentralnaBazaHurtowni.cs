/*
 * Builds and posts two synchronization queries to servlet/synch/send over an opened session.
 * GET_CBH_DATE asks for a date, and GET_CBH asks for data as of a given date. Both build a
 * WINDOWS-1250 XML message header that carries the session's ServerId as client_id and the current
 * local time. Each hands the message to the inherited sendData with waiting enabled and returns
 * the response payload string.
 */
using System;
using System.Text;
using pl.com.mitaria.log;

namespace pl.com.mitaria.net.ewd
{
    public class EDWCentralnaBazaHurtowni : EWDCommunication
    {
        public string GET_CBH_DATE(ISession Session)
        {
            // A missing or unopened session returns the literal string "Error" instead of
            // throwing, so callers must check the returned text.
            if(Session == null || Session.State != SessionState.Opened)
			{
                return "Error";
			}
            
			// The session is used as an EWDSession because its ServerId fills the client_id
			// attribute of the message.
			EWDSession aSession = Session as EWDSession;
			
			EWDCommunicationRequestData RequestData = new EWDCommunicationRequestData();
			RequestData.CommandUri = "servlet/synch/send";
			
			StringBuilder PostMessage = new StringBuilder();

			PostMessage.AppendLine("<?xml version='1.0' encoding='WINDOWS-1250'?>");
			// This request is a single self-closing message element with no payload parameters;
			// the date uses the 24-hour yyyy-MM-dd HH:mm:ss pattern.
			PostMessage.AppendLine("<message id='1' " +
                            "client_id='" + aSession.ServerId + "' " +
                            "date='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                            "package='pl.mitaria.synch.inet' " +
                            "type='GET_CBH_DATE' " +
                            "version='1' " +
                            "payload_format='payloadFormat' " +
                            "name='" +
                            RequestData.FileName + "' " +
                            "/>");
			RequestData.PostData = PostMessage.ToString();
			
			EWDCommunicationResponse Response = sendData(aSession ,RequestData, true);
            
			return Response.PayLoad;
        }

        public string GET_CBH(ISession Session, DateTime DAKT)
        {
            if (Session == null || Session.State != SessionState.Opened)
            {
                return "Error";
            }

            EWDSession aSession = Session as EWDSession;

            EWDCommunicationRequestData RequestData = new EWDCommunicationRequestData();
            RequestData.CommandUri = "servlet/synch/send";

            StringBuilder PostMessage = new StringBuilder();

            PostMessage.AppendLine("<?xml version='1.0' encoding='WINDOWS-1250'?>");
            PostMessage.AppendLine("<message id='1' " +
                            "client_id='" + aSession.ServerId + "' " +
                            "date='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                            "package='pl.mitaria.synch.inet' " +
                            "type='GET_CBH' " +
                            "version='1' " +
                            "payload_format='base64' " +
                            "name='" +
                            RequestData.FileName + "'>");
            PostMessage.AppendLine("<payload_params>");
            // The requested point in time travels as the CBH_DATE parameter, in the same
            // yyyy-MM-dd HH:mm:ss pattern as the header date.
            PostMessage.AppendLine("<param name='CBH_DATE' value='" + DAKT.ToString("yyyy-MM-dd HH:mm:ss") + "' />");
            PostMessage.AppendLine("</payload_params>");
            PostMessage.AppendLine("</message>");
            
            RequestData.PostData = PostMessage.ToString();

            EWDCommunicationResponse Response = sendData(aSession, RequestData, true);

            return Response.PayLoad;
        }

      
    }
}
