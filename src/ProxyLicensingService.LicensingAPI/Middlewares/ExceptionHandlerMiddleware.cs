/*
 * Wraps the rest of the request pipeline, logs any exception that escapes it, and answers with a
 * JSON ApiErrorResponse whose status is 500. Outside the Development environment the body only
 * says "Internal Error"; in Development it carries the exception message instead.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using ProxyLicensingService.LicensingAPI.Application.Shared.Results;
using Microsoft.Extensions.Hosting;

namespace ProxyLicensingService.LicensingAPI.Middlewares;

public class ExceptionHandlerMiddleware
{
    private readonly RequestDelegate _next;
    private readonly ILogger<ExceptionHandlerMiddleware> _logger;
    private readonly IWebHostEnvironment _env;

    public ExceptionHandlerMiddleware(RequestDelegate next, ILogger<ExceptionHandlerMiddleware> logger, IWebHostEnvironment env)
    {
        _next = next;
        _logger = logger;
        _env = env;
    }

    public async Task InvokeAsync(HttpContext context)
    {
        try
        {
            await _next(context);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);

            await HandleExceptionAsync(context, ex, _env);
        }
    }

    private static async Task HandleExceptionAsync(HttpContext context, Exception ex, IWebHostEnvironment env)
    {
      ApiErrorResponse error = new();

      error.Status = 500;
      error.Detail = "Internal Error";

      // The exception message reaches the client only in Development; otherwise the generic detail
      // set above is kept.
      if (env.IsDevelopment())
      {
        error.Detail = ex.Message;
      }
      
      context.Response.ContentType = "application/json";
      context.Response.StatusCode = error.Status;

      // The body is written after content type and status code are set, because headers cannot
      // change once the body starts.
      await context.Response.WriteAsync(error.ToJson());
    }
}
