/*
 * Stores, lists, changes and deletes feedback records, each scoped to one application id. Every
 * read and existence check starts from Of, so no method sees another application's rows.
 * GetAllAsync narrows that query by the query model's filters, sorts it by a member named at run
 * time and returns one page. SaveAsync decides between insert and update and stamps the audit
 * members. PatchUpdateAsync and DeleteAsync load through FindAsync and fail with
 * "FeedbackNotFound" when nothing matches.
 */
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using SERP.BaseService.Business.ViewModels;
using SERP.BaseService.Entities;
using SERP.Framework.Common;

namespace SERP.BaseService.Business.Feedback;

/// <summary>
/// Reads and writes the feedbacks of an application in the <see cref="FeedbackDbContext" />.
/// </summary>
public class FeedbackService : IFeedbackService
{
    private readonly FeedbackDbContext _context;

    /// <summary>
    /// Initializes a new instance of the <see cref="FeedbackService" /> class.
    /// </summary>
    /// <param name="context">The context.</param>
    public FeedbackService(FeedbackDbContext context)
    {
        _context = context;
    }

    /// <summary>
    /// AsNoTracking leaves loaded entities unattached, so SaveAsync and DeleteAsync can attach them
    /// again through Update or Remove without a tracking conflict.
    /// </summary>
    private IQueryable<FeedbackEntity> Of(Guid applicationId) =>
        _context.Feedbacks.AsNoTracking().Where(x => x.ApplicationId == applicationId);

    /// <inheritdoc />
    public Task<FeedbackEntity> FindAsync(Guid applicationId, Guid id) =>
        Of(applicationId).FirstOrDefaultAsync(x => x.Id == id);

    /// <inheritdoc />
    public async Task<Pagination<FeedbackEntity>> GetAllAsync(Guid applicationId, FeedbackQueryModel query)
    {
        var data = Of(applicationId);
        if (query.FeedbackType != null) data = data.Where(x => x.FeedbackType == query.FeedbackType);
        if (query.Category != null) data = data.Where(x => x.Category == query.Category);
        if (query.ObjectId != null) data = data.Where(x => x.ObjectId == query.ObjectId);
        if (query.ObjectIds is { Count: > 0 }) data = data.Where(x => query.ObjectIds.Contains(x.ObjectId));
        // The enum is compared by its number, so status=2 matches Done.
        if (query.Status != null) data = data.Where(x => (int)x.StatusObj == query.Status);
        if (query.Username != null) data = data.Where(x => x.Username == query.Username);
        if (query.FromDate != null) data = data.Where(x => x.CreatedOnDate >= query.FromDate);
        if (query.ToDate != null) data = data.Where(x => x.CreatedOnDate <= query.ToDate);

        // Sort names a member, with a leading '-' for descending; empty sorts newest first.
        var sort = string.IsNullOrEmpty(query.Sort) ? "-" + nameof(FeedbackEntity.CreatedOnDate) : query.Sort;
        var name = sort.TrimStart('-');
        // The name is matched to a property ignoring case, so "feedbackName" becomes
        // "FeedbackName". A name with no such property is passed on as it is, and the query fails
        // when it runs.
        name = typeof(FeedbackEntity).GetProperty(name, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance)?.Name ?? name;
        data = sort.StartsWith('-')
            ? data.OrderByDescending(x => EF.Property<object>(x, name))
            : data.OrderBy(x => EF.Property<object>(x, name));

        // The count runs on the filtered query before paging, so TotalCount covers every match.
        // Page 2 with size 2 skips 2 rows and takes up to 2.
        return new Pagination<FeedbackEntity>
        {
            TotalCount = await data.CountAsync(),
            Content = await data.Skip((query.CurrentPage - 1) * query.PageSize).Take(query.PageSize).ToListAsync(),
            CurrentPage = query.CurrentPage,
            PageSize = query.PageSize
        };
    }

    /// <inheritdoc />
    public async Task<FeedbackEntity> SaveAsync(Guid applicationId, FeedbackEntity entity, Guid userId)
    {
        if (entity.Id == Guid.Empty)
        {
            entity.Id = Guid.NewGuid();
        }

        entity.ApplicationId = applicationId;
        // Only a row of this application counts as existing. Any other id is inserted.
        if (await Of(applicationId).AnyAsync(x => x.Id == entity.Id))
        {
            // Update marks every member as changed, so the stored row takes all of the entity's
            // values, including the creation members the caller holds.
            _context.Update(entity);
        }
        else
        {
            entity.CreatedByUserId = userId;
            // A creation date the caller sends is kept on insert.
            entity.CreatedOnDate ??= DateTime.UtcNow;
            _context.Add(entity);
        }

        entity.LastModifiedByUserId = userId;
        entity.LastModifiedOnDate = DateTime.UtcNow;
        await _context.SaveChangesAsync();
        return entity;
    }

    /// <inheritdoc />
    public async Task<FeedbackEntity> PatchUpdateAsync(Guid applicationId, FeedbackPatchUpdateRequestModel patch, Guid userId)
    {
        var entity = await FindAsync(applicationId, patch.Id) ?? throw new ArgumentException("FeedbackNotFound");
        // Null patch members are skipped. Id is not nullable and is always copied, but it equals
        // the id just found.
        AutoMapperUtils.GetIgnoreNullMapper<FeedbackPatchUpdateRequestModel, FeedbackEntity>().Map(patch, entity);
        return await SaveAsync(applicationId, entity, userId);
    }

    /// <inheritdoc />
    public async Task<FeedbackEntity> DeleteAsync(Guid applicationId, Guid id)
    {
        var entity = await FindAsync(applicationId, id) ?? throw new ArgumentException("FeedbackNotFound");
        _context.Remove(entity);
        await _context.SaveChangesAsync();
        return entity;
    }

    /// <inheritdoc />
    public async Task<bool> DeleteManyAsync(Guid applicationId, Guid[] ids)
    {
        // One DELETE runs in the database without loading rows. Ids of other applications or of no
        // row are ignored, and the result is true whatever the count.
        await Of(applicationId).Where(x => ids.Contains(x.Id)).ExecuteDeleteAsync();
        return true;
    }
}
