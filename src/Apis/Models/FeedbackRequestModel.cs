using System.ComponentModel.DataAnnotations;
using SERP.BaseService.Entities;
using SERP.Framework.Entities;

namespace SERP.BaseService.Apis.Models;

/// <summary>
/// FeedbackRequestModel class
/// </summary>
public class FeedbackRequestModel : IIdEntity, IImageEntity, IMetadataContentObjs
{
    /// <summary>
    /// Get or set identifier of feedback
    /// Định danh của Hồ sơ yêu cầu
    /// </summary>
    /// <value>
    /// <para>Name <c>Id</c></para>
    /// <para>SqlDbTypeName <c>VARCHAR(36)</c></para>
    /// <para>SqlDefaultValue <c>NEWID()</c></para>
    /// </value>
    public virtual Guid Id { get; set; }

    /// <summary>
    /// Get or set feedback name
    /// Tên yêu cầu macro 
    /// </summary>
    /// <value>
    /// <para>Name <c>FeedbackName</c></para>
    /// <para>SqlDbTypeName <c>NVARCHAR(50)</c></para>
    /// </value>
    [MaxLength(50)]
    public virtual string FeedbackName { get; set; }

    /// <summary>
    /// Get or set FeedbackType
    /// Loại Hồ sơ yêu cầu: 
    /// </summary>
    /// <value>
    /// Complain: Khiếu nại
    /// Request: Yêu cầu
    /// Recommend: Góp ý
    /// <para>Name <c>FeedbackType</c></para>
    /// <para>SqlDbTypeName <c>VARCHAR(10)</c></para>
    /// </value>
    [MaxLength(10)]
    public virtual string FeedbackType { get; set; }
    
    /// <summary>
    /// Get or set ObjectId (Contact, Customer, Lead, Service,..)
    /// </summary>
    /// <value>
    /// <para>Name <c>ObjectId</c></para>
    /// <para>SqlDbTypeName <c>VARCHAR(36)</c></para>
    /// </value>
    public virtual string ObjectId { get; set; }

    /// <summary>
    /// Get or set ObjectCode (Contact, Customer, Lead, Service,..)
    /// </summary>
    /// <value>
    /// <para>Name <c>ObjectCode</c></para>
    /// <para>SqlDbTypeName <c>VARCHAR(36)</c></para>
    /// </value>
    public virtual string ObjectCode { get; set; }

    /// <summary>
    /// Get or set ObjectIds (Contact, Customer, Lead, Service,..)
    /// </summary>
    /// <value>
    /// <para>Name <c>ObjectIds</c></para>
    /// <para>SqlDbTypeName <c>VARCHAR(36)</c></para>
    /// </value>
    public virtual string ObjectIds { get; set; }

    /// <summary>
    /// Get or set category
    /// </summary>
    /// <value>
    /// <para>Name <c>Category</c></para>
    /// <para>SqlDbTypeName <c>VARCHAR(50)</c></para>
    /// </value>
    [MaxLength(50)]
    public virtual string Category { get; set; }

    /// <summary>
    /// Get or set subject
    /// </summary>
    /// <value>
    /// Khiếu nại về vấn đề gì
    /// <para>Name <c>Subject</c></para>
    /// <para>SqlDbTypeName <c>NVARCHAR(300)</c></para>
    /// </value>
    public virtual string Subject { get; set; }

    /// <summary>
    /// Get or set Nội dung
    /// </summary>
    /// <value>
    /// <para>Name <c>Content</c></para>
    /// <para>SqlDbTypeName <c>NVARCHAR(MAX)</c></para>
    /// </value>
    public virtual string Content { get; set; }

    /// <summary>
    /// Get or set avatar url
    /// </summary>
    /// <value>
    /// <para>Name <c>ImageUrl</c></para>
    /// <para>SqlDbTypeName <c>NVARCHAR(1000)</c></para>
    /// </value>
    public virtual string ImageUrl { get; set; }

    /// <summary>
    /// Gets or sets StatusObj
    /// </summary>
    /// <value>
    /// New: Mới tạo
    /// InProgress: Trạng thái đang xử lý
    /// Done: Đã xử lý
    /// <para>Name <c>StatusObj</c></para>
    /// <para>SqlDbTypeName <c>INT</c></para>
    /// </value>
    public virtual Enums.StatusEnum StatusObj { get; set; }

    /// <summary>
    /// Gets or sets MetadataContentObjs
    /// </summary>
    /// <value>
    /// List of custom metadata.
    /// </value>
    public virtual List<MetadataValue> MetadataContentObjs { get; set; }

    /// <summary>
    /// Get or set user full name
    /// </summary>
    /// <value>
    /// <para>Name <c>UserFullname</c></para>
    /// </value>
    public virtual string UserFullname { get; set; }
    
    /// <summary>
    /// Get or set username
    /// </summary>
    public virtual string Username { get; set; }
    
    /// <summary>
    /// This is nullable, so a client may leave the due date out and it stays null rather than
    /// DateTime.MinValue. There is no range check, so past dates are accepted as sent. The
    /// MaxLength limits on other members are checked by [ApiController] model validation, which
    /// rejects an oversized value before any action body runs.
    /// </summary>
    public virtual DateTime? DueDate { get; set; }
    
    /// <summary>
    /// This is bound from the request body like the other members, so a client can send its own
    /// value. The controller never sets it. On PUT it is copied onto the loaded record through the
    /// same mapper as every other field, so the stored date is only kept when the mapper skips the
    /// value.
    /// </summary>
    public virtual DateTime? CreatedOnDate { get; set; }
    
    /// <summary>
    /// Gets or sets the FeedbackProcess
    /// </summary>
    /// <value>The FeedbackProcess</value>
    public List<FeedbackProcess> FeedbackProcesses { get; set; }
}
