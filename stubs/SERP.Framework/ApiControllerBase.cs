// Stand-in for the framework library the service is built on: only the members the service calls.
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using SERP.Framework.Common.Responses;

namespace SERP.Framework.ApiUtils.Controllers;

/// <summary>
/// The caller of a request. Stand-in for sign-in: read from the X-User-Id and X-Application-Id headers.
/// </summary>
public class RequestUser
{
    /// <summary>Gets or sets the user identifier.</summary>
    public Guid UserId { get; set; }

    /// <summary>Gets or sets the caller's application identifier.</summary>
    public Guid ApplicationId { get; set; }
}

/// <summary>
/// Base class of the API controllers: runs an action and wraps its result in a <see cref="ResponseObject{T}" />.
/// </summary>
public abstract class ApiControllerBase : ControllerBase
{
    private readonly ILogger _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="ApiControllerBase" /> class.
    /// </summary>
    /// <param name="logger">The logger.</param>
    protected ApiControllerBase(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Runs the function with the caller and the applicationId of the query string (null where absent).
    /// Answers 200 with the result as Data, or 400 with the exception's message as Message.
    /// </summary>
    /// <param name="function">The function.</param>
    /// <returns>Task&lt;IActionResult&gt;.</returns>
    protected async Task<IActionResult> ExecuteFunction<T>(Func<RequestUser, Guid?, Task<T>> function)
    {
        try
        {
            var user = new RequestUser { UserId = HeaderGuid("X-User-Id"), ApplicationId = HeaderGuid("X-Application-Id") };
            Guid? applicationId = Guid.TryParse(Request.Query["applicationId"], out var id) ? id : null;
            return Ok(new ResponseObject<T> { Data = await function(user, applicationId) });
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{Message}", ex.Message);
            return BadRequest(new ResponseObject<T> { Message = ex.Message });
        }
    }

    private Guid HeaderGuid(string name) => Guid.TryParse(Request.Headers[name], out var id) ? id : Guid.Empty;
}
