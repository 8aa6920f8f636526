// Stand-in for the framework library the service is built on: only the members the service calls.
namespace SERP.Framework.Entities;

/// <summary>An entity with a Guid identifier.</summary>
public interface IIdEntity
{
    /// <summary>Gets or sets the identifier.</summary>
    Guid Id { get; set; }
}

/// <summary>An entity with an image.</summary>
public interface IImageEntity
{
    /// <summary>Gets or sets the image url.</summary>
    string ImageUrl { get; set; }
}

/// <summary>An entity with custom metadata.</summary>
public interface IMetadataContentObjs
{
    /// <summary>Gets or sets the custom metadata.</summary>
    List<MetadataValue> MetadataContentObjs { get; set; }
}

/// <summary>One item of custom metadata.</summary>
public class MetadataValue
{
    /// <summary>Gets or sets the name.</summary>
    public string Name { get; set; }

    /// <summary>Gets or sets the value.</summary>
    public string Value { get; set; }
}
