using Microsoft.EntityFrameworkCore;
using SERP.BaseService.Entities;

namespace SERP.BaseService.Business;

/// <summary>
/// The feedback database.
/// </summary>
public class FeedbackDbContext : DbContext
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FeedbackDbContext" /> class.
    /// </summary>
    /// <param name="options">The options.</param>
    public FeedbackDbContext(DbContextOptions<FeedbackDbContext> options) : base(options)
    {
    }

    /// <summary>Gets or sets the feedbacks.</summary>
    public DbSet<FeedbackEntity> Feedbacks { get; set; }

    /// <inheritdoc />
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // The steps and the custom metadata are kept as JSON in their columns.
        modelBuilder.Entity<FeedbackEntity>(entity =>
        {
            entity.ComplexCollection(x => x.FeedbackProcesses, b => b.ToJson());
            entity.ComplexCollection(x => x.MetadataContentObjs, b => b.ToJson());
        });
    }
}
