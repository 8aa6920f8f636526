namespace SERP.BaseService.Business.ViewModels;

/// <summary>
/// Filters, sort and paging of the feedback list.
/// </summary>
public class FeedbackQueryModel
{
    /// <summary>Gets or sets the type to match.</summary>
    public string FeedbackType { get; set; }

    /// <summary>Gets or sets the category to match.</summary>
    public string Category { get; set; }

    /// <summary>Gets or sets the object identifier to match.</summary>
    public string ObjectId { get; set; }

    /// <summary>Gets or sets the object identifiers, one of which must match; empty matches all.</summary>
    public List<string> ObjectIds { get; set; }

    /// <summary>Gets or sets the number of the status to match.</summary>
    public int? Status { get; set; }

    /// <summary>Gets or sets the username to match.</summary>
    public string Username { get; set; }

    /// <summary>Gets or sets the earliest creation date, inclusive.</summary>
    public DateTime? FromDate { get; set; }

    /// <summary>Gets or sets the latest creation date, inclusive.</summary>
    public DateTime? ToDate { get; set; }

    /// <summary>Gets or sets the member to sort by, with a leading '-' for descending.</summary>
    public string Sort { get; set; }

    /// <summary>Gets or sets the page size.</summary>
    public int PageSize { get; set; }

    /// <summary>Gets or sets the page number, from 1.</summary>
    public int CurrentPage { get; set; }
}
