using SERP.Framework.Entities;

namespace SERP.BaseService.Entities;

/// <summary>
/// A feedback (complaint, request or recommendation) of an application.
/// </summary>
public class FeedbackEntity : IIdEntity, IImageEntity, IMetadataContentObjs
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the application the feedback belongs to.</summary>
    public Guid ApplicationId { get; set; }

    /// <summary>Gets or sets the feedback name.</summary>
    public string FeedbackName { get; set; }

    /// <summary>Gets or sets the type: Complain, Request or Recommend.</summary>
    public string FeedbackType { get; set; }

    /// <summary>Gets or sets the object (Contact, Customer, Lead, Service,..) identifier.</summary>
    public string ObjectId { get; set; }

    /// <summary>Gets or sets the object code.</summary>
    public string ObjectCode { get; set; }

    /// <summary>Gets or sets the object identifiers.</summary>
    public string ObjectIds { get; set; }

    /// <summary>Gets or sets the category.</summary>
    public string Category { get; set; }

    /// <summary>Gets or sets the subject.</summary>
    public string Subject { get; set; }

    /// <summary>Gets or sets the content.</summary>
    public string Content { get; set; }

    /// <summary>Gets or sets the image url.</summary>
    public string ImageUrl { get; set; }

    /// <summary>Gets or sets the status.</summary>
    public Enums.StatusEnum StatusObj { get; set; }

    /// <summary>Gets or sets the custom metadata.</summary>
    public List<MetadataValue> MetadataContentObjs { get; set; }

    /// <summary>Gets or sets the user full name.</summary>
    public string UserFullname { get; set; }

    /// <summary>Gets or sets the username.</summary>
    public string Username { get; set; }

    /// <summary>Gets or sets the due date.</summary>
    public DateTime? DueDate { get; set; }

    /// <summary>Gets or sets the creation date.</summary>
    public DateTime? CreatedOnDate { get; set; }

    /// <summary>Gets or sets the user who created the feedback.</summary>
    public Guid CreatedByUserId { get; set; }

    /// <summary>Gets or sets the user who last changed the feedback.</summary>
    public Guid LastModifiedByUserId { get; set; }

    /// <summary>Gets or sets the date of the last change.</summary>
    public DateTime? LastModifiedOnDate { get; set; }

    /// <summary>Gets or sets the processing steps.</summary>
    public List<FeedbackProcess> FeedbackProcesses { get; set; }
}
