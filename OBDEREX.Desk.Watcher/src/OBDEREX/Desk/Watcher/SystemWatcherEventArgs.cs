namespace OBDEREX.Desk.Watcher;

/// <summary>
/// Create, Change, Delete, Rename events for file system watcher.
/// </summary>
#pragma warning restore 1591
public class SystemWatcherEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SystemWatcherEventArgs"/> class.
    /// </summary>
    /// <param name="id">Id.</param>
    /// <param name="path">FullPath.</param>
    /// <param name="changeType">Change type.</param>
    public SystemWatcherEventArgs(string id, string path, System.IO.WatcherChangeTypes changeType)
    {
        // Id and Path are not checked for null or empty values.
        this.Id = id;
        this.Path = path;
        this.ChangeType = changeType;
        // Local time taken at construction, so it records when the record was built, not when the
        // file system change happened.
        this.CreateTime = System.DateTime.Now;
    }

    /// <summary>
    /// Gets or sets createTime.
    /// </summary>
    public System.DateTime CreateTime { get; set; }

    /// <summary>
    /// Gets or sets change type.
    /// </summary>
    public System.IO.WatcherChangeTypes ChangeType { get; set; }

    /// <summary>
    /// Gets file id.
    /// </summary>
    public string Id { get; }

    /// <summary>
    /// Gets file full path.
    /// </summary>
    public string Path { get; }
}
