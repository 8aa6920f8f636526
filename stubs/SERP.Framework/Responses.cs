// Stand-in for the framework library the service is built on: only the members the service calls.
namespace SERP.Framework.Common.Responses;

/// <summary>
/// The shape of every answer: the data, or a message when the call failed.
/// </summary>
public class ResponseObject<T>
{
    /// <summary>Gets or sets the data.</summary>
    public T Data { get; set; }

    /// <summary>Gets or sets the message.</summary>
    public string Message { get; set; }
}

/// <summary>
/// An answer that holds a list.
/// </summary>
public class ResponseList<T> : ResponseObject<List<T>>
{
}

/// <summary>
/// An answer that holds a page.
/// </summary>
public class ResponsePagination<T> : ResponseObject<Pagination<T>>
{
}
