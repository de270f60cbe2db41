// Stand-in for the EZD add-in SOAP service that 017's sessions call (016's IAddInProxy contract,
// SOAP 1.1, MTOM requests as the client binding sends them). Start:
//   dotnet run --project stubs/EzdAddInService -- --urls http://127.0.0.1:5080 --store /tmp/ezd-store
// Endpoint: http://127.0.0.1:5080/AddInProxy.svc. The store folder layout is described in
// AddInProxyService.cs.
using System.ServiceModel.Channels;
using EzdAddInService;
using garvatra.proxy.service;
using SoapCore;

var builder = WebApplication.CreateBuilder(args);
var store = builder.Configuration["store"] ?? Path.Combine(Path.GetTempPath(), "ezd-store");
Directory.CreateDirectory(store);

builder.Services.AddSoapCore();
builder.Services.AddSingleton(new DocumentStore(store));
builder.Services.AddSingleton<IAddInProxy, AddInProxyService>();

var app = builder.Build();
app.Logger.LogInformation("EZD add-in stand-in, store {Store}", store);
app.UseMiddleware<MtomRequestMiddleware>();
((IApplicationBuilder)app).UseSoapEndpoint<IAddInProxy>(options =>
{
    options.Path = "/AddInProxy.svc";
    options.EncoderOptions = new[] { new SoapEncoderOptions { MessageVersion = MessageVersion.Soap11, WriteEncoding = System.Text.Encoding.UTF8 } };
    options.SoapSerializer = SoapSerializer.XmlSerializer;
});
app.Run();
