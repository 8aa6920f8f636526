namespace SERP.BaseService.Entities;

/// <summary>
/// One processing step of a feedback.
/// </summary>
public class FeedbackProcess
{
    /// <summary>Gets or sets the identifier of the step.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the time of the step.</summary>
    public DateTime? ProcessTime { get; set; }

    /// <summary>Gets or sets the content of the step.</summary>
    public string Content { get; set; }
}
