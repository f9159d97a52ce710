// Stand-in for the online Talvodor Licensing Server, which can't be had.
// It is a licence server, so the stand-in always refuses: every request (any method, any path)
// gets HTTP 403 with a JSON error body {title, status, detail}. Nothing may be set to get past it.
// Start: dotnet run --project stubs/LicensingCloudService -- --urls http://127.0.0.1:5080

var app = WebApplication.CreateBuilder(args).Build();

app.Run(context => Results.Json(
    new { title = "License refused", status = 403, detail = "The Talvodor Licensing Server stand-in refuses every licence request" },
    statusCode: StatusCodes.Status403Forbidden).ExecuteAsync(context));

app.Run();
