// Stand-in EZD service (stubs/EzdAddInService): SoapCore reads only text SOAP, while 017's client
// binding sends MTOM (multipart/related, binary parts referenced by xop:Include). This turns such a
// request into the same message in text encoding, with WCF's own MTOM and text encoders, before
// SoapCore reads it. On the way back it puts a Stream body member (which SoapCore writes in the
// service namespace) into its message contract's namespace, the wrapper's, as the contract says.
using System.ServiceModel.Channels;
using System.Text;
using System.Xml.Linq;

namespace EzdAddInService;

public class MtomRequestMiddleware
{
    private static readonly MessageEncoder Mtom = new MtomMessageEncodingBindingElement(MessageVersion.Soap11, Encoding.UTF8).CreateMessageEncoderFactory().Encoder;
    private static readonly MessageEncoder Text = new TextMessageEncodingBindingElement(MessageVersion.Soap11, Encoding.UTF8).CreateMessageEncoderFactory().Encoder;

    private readonly RequestDelegate _next;

    public MtomRequestMiddleware(RequestDelegate next) => _next = next;

    public async Task InvokeAsync(HttpContext context)
    {
        var contentType = context.Request.ContentType ?? string.Empty;
        if (contentType.StartsWith("multipart/related", StringComparison.OrdinalIgnoreCase))
        {
            var body = new MemoryStream();
            await context.Request.Body.CopyToAsync(body);
            body.Position = 0;

            var message = Mtom.ReadMessage(body, int.MaxValue, contentType);
            var text = new MemoryStream();
            Text.WriteMessage(message, text);
            text.Position = 0;

            context.Request.Body = text;
            context.Request.ContentLength = text.Length;
            context.Request.ContentType = "text/xml; charset=utf-8";
        }

        var original = context.Response.Body;
        var response = new MemoryStream();
        context.Response.Body = response;
        try
        {
            await _next(context);
        }
        finally
        {
            context.Response.Body = original;
        }

        var bytes = response.ToArray();
        if ((context.Response.ContentType ?? string.Empty).Contains("xml") && bytes.Length > 0)
        {
            var doc = XDocument.Load(new MemoryStream(bytes));
            var body = doc.Root?.Elements().FirstOrDefault(e => e.Name.LocalName == "Body");
            foreach (var wrapper in body?.Elements() ?? Enumerable.Empty<XElement>())
            {
                foreach (var part in wrapper.Elements().Where(e => e.Name.Namespace != wrapper.Name.Namespace))
                {
                    part.Attributes().Where(a => a.IsNamespaceDeclaration && a.Name.LocalName == "xmlns").Remove();
                    part.Name = wrapper.Name.Namespace + part.Name.LocalName;
                }
            }
            bytes = new UTF8Encoding(false).GetBytes(doc.ToString(SaveOptions.DisableFormatting));
        }

        context.Response.ContentLength = bytes.Length;
        await original.WriteAsync(bytes);
    }
}
