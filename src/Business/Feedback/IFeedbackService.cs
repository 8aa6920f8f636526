using SERP.BaseService.Business.ViewModels;
using SERP.BaseService.Entities;
using SERP.Framework.Common;

namespace SERP.BaseService.Business.Feedback;

/// <summary>
/// Reads and writes the feedbacks of an application.
/// </summary>
public interface IFeedbackService
{
    /// <summary>Finds a feedback of the application, or null.</summary>
    Task<FeedbackEntity> FindAsync(Guid applicationId, Guid id);

    /// <summary>Lists the application's feedbacks that match the query, one page at a time.</summary>
    Task<Pagination<FeedbackEntity>> GetAllAsync(Guid applicationId, FeedbackQueryModel query);

    /// <summary>Inserts the feedback, or updates it where the application has it already.</summary>
    Task<FeedbackEntity> SaveAsync(Guid applicationId, FeedbackEntity entity, Guid userId);

    /// <summary>Writes the patch's members that are not null onto the stored feedback.</summary>
    Task<FeedbackEntity> PatchUpdateAsync(Guid applicationId, FeedbackPatchUpdateRequestModel patch, Guid userId);

    /// <summary>Deletes a feedback and returns it.</summary>
    Task<FeedbackEntity> DeleteAsync(Guid applicationId, Guid id);

    /// <summary>Deletes the application's feedbacks among the ids.</summary>
    Task<bool> DeleteManyAsync(Guid applicationId, Guid[] ids);
}
