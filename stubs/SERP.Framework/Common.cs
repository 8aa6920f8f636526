// Stand-in for the framework library the service is built on: only the members the service calls.
using AutoMapper;

namespace SERP.Framework.Common;

/// <summary>
/// One page of a list.
/// </summary>
public class Pagination<T>
{
    /// <summary>Gets or sets the items of the page.</summary>
    public List<T> Content { get; set; }

    /// <summary>Gets or sets the page number, from 1.</summary>
    public int CurrentPage { get; set; }

    /// <summary>Gets or sets the page size.</summary>
    public int PageSize { get; set; }

    /// <summary>Gets or sets the count of every match.</summary>
    public int TotalCount { get; set; }
}

/// <summary>
/// AutoMapper helpers.
/// </summary>
public static class AutoMapperUtils
{
    /// <summary>
    /// Gets a mapper from <typeparamref name="TSource" /> to <typeparamref name="TDestination" /> that skips null source members.
    /// </summary>
    /// <returns>IMapper.</returns>
    public static IMapper GetIgnoreNullMapper<TSource, TDestination>() =>
        new MapperConfiguration(cfg => cfg.CreateMap<TSource, TDestination>().ForAllMembers(member =>
        {
            // The source value itself is checked: a Condition would see a null list or enum already mapped.
            var property = typeof(TSource).GetProperty(member.DestinationMember.Name);
            member.PreCondition((TSource source) => property?.GetValue(source) != null);
        })).CreateMapper();
}
