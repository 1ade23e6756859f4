// Stand-in for the password reset server and the e-mail resolver service: SOAP 1.1 as
// BasicHttpBinding sends and expects it. The operation comes from the SOAPAction header, each
// parameter is read with DataContractSerializer, and the answer is <OpResponse><OpResult> or a
// fault whose detail is the ResetFault's detail.
namespace ResetServer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Threading.Tasks;
    using System.Xml;
    using Dalnovik.CaltafenPasswordReset.AdministrationEntities;
    using Microsoft.AspNetCore.Http;

    public static class Soap
    {
        private const string EnvelopeNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        public static async Task HandleAsync(HttpContext http, ResetService service)
        {
            var action = http.Request.Headers["SOAPAction"].ToString().Trim('"');
            // Only the text after the last slash of SOAPAction picks the operation here, whereas a
            // WCF service matches the whole action URI, so any namespace part of the action is
            // ignored.
            var operation = action.Substring(action.LastIndexOf('/') + 1);
            var body = new MemoryStream();
            await http.Request.Body.CopyToAsync(body);

            byte[] answer;
            try
            {
                var result = service.Invoke(operation, ReadParameters(body.ToArray()));
                answer = Write(writer =>
                {
                    writer.WriteStartElement(operation + "Response", Constants.ServiceNameSpace);
                    if (result != null)
                    {
                        new DataContractSerializer(result.GetType(), operation + "Result", Constants.ServiceNameSpace).WriteObject(writer, result);
                    }

                    writer.WriteEndElement();
                });
            }
            catch (Exception exception)
            {
                Console.WriteLine(operation + " failed: " + exception.Message);
                http.Response.StatusCode = StatusCodes.Status500InternalServerError;
                answer = Write(writer => WriteFault(writer, exception));
            }

            http.Response.ContentType = "text/xml; charset=utf-8";
            await http.Response.Body.WriteAsync(answer);
        }

        /// <summary>
        /// The parameter types follow from their names, which are the same in every operation.
        /// </summary>
        private static Dictionary<string, object> ReadParameters(byte[] message)
        {
            var parameters = new Dictionary<string, object>();
            using var reader = XmlDictionaryReader.CreateTextReader(message, XmlDictionaryReaderQuotas.Max);
            reader.MoveToContent();
            reader.ReadStartElement("Envelope", EnvelopeNamespace);
            if (reader.IsStartElement("Header", EnvelopeNamespace))
            {
                reader.Skip();
            }

            reader.ReadStartElement("Body", EnvelopeNamespace);
            if (!reader.IsStartElement() || reader.IsEmptyElement)
            {
                return parameters;
            }

            reader.ReadStartElement();
            while (reader.IsStartElement())
            {
                var name = reader.LocalName;
                // Unlike a WCF service, which reads each parameter by its operation contract, this
                // table types parameters by name alone, and any name not listed is read as a
                // string.
                var type = name switch
                {
                    "clientCallingContext" => typeof(ClientCallingContext),
                    "answers" or "answersToPreviousQuestions" => typeof(string[]),
                    "questionIndex" => typeof(int),
                    _ => typeof(string)
                };
                parameters[name] = new DataContractSerializer(type, name, reader.NamespaceURI).ReadObject(reader);
            }

            return parameters;
        }

        private static byte[] Write(Action<XmlDictionaryWriter> writeBody)
        {
            var stream = new MemoryStream();
            using (var writer = XmlDictionaryWriter.CreateTextWriter(stream, new UTF8Encoding(false), false))
            {
                writer.WriteStartElement("s", "Envelope", EnvelopeNamespace);
                writer.WriteStartElement("s", "Body", EnvelopeNamespace);
                writeBody(writer);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            return stream.ToArray();
        }

        /// <summary>
        /// The detail element is the detail's type as DataContractSerializer names it, which is
        /// what the client's FaultContract matches on.
        /// </summary>
        private static void WriteFault(XmlDictionaryWriter writer, Exception exception)
        {
            var detail = (exception as ResetFault)?.Detail;
            writer.WriteStartElement("s", "Fault", EnvelopeNamespace);
            writer.WriteElementString("faultcode", detail != null ? "s:Client" : "s:Server");
            writer.WriteStartElement("faultstring");
            writer.WriteAttributeString("xml", "lang", null, "en-US");
            writer.WriteString(exception.Message);
            writer.WriteEndElement();
            if (detail != null)
            {
                writer.WriteStartElement("detail");
                new DataContractSerializer(detail.GetType()).WriteObject(writer, detail);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
    }
}
