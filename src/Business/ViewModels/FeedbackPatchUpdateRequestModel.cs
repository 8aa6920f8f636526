using SERP.BaseService.Entities;

namespace SERP.BaseService.Business.ViewModels;

/// <summary>
/// A partial update of a feedback: its members that are not null are written.
/// </summary>
public class FeedbackPatchUpdateRequestModel
{
    /// <summary>Gets or sets the identifier of the feedback.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the new status.</summary>
    public Enums.StatusEnum? StatusObj { get; set; }
}
