namespace SERP.BaseService.Entities;

/// <summary>
/// Enums of the entities.
/// </summary>
public static class Enums
{
    /// <summary>
    /// Status of a feedback.
    /// </summary>
    public enum StatusEnum
    {
        /// <summary>Mới tạo</summary>
        New,

        /// <summary>Trạng thái đang xử lý</summary>
        InProgress,

        /// <summary>Đã xử lý</summary>
        Done
    }
}
