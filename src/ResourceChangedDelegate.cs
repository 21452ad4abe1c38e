/// <summary>
/// Told the resource whose amount changed.
/// </summary>
public delegate void ResourceChangedDelegate(Resource resource);
