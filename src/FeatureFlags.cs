/// <summary>
/// Set of on/off flags with stub actions.
/// </summary>
public sealed class FeatureFlags
{
  public bool IsEnabled;
  public bool IsVisible;
  public bool IsActive;
  public bool IsLocked;
  public bool IsDirty;
  public bool IsLoaded;
  public bool IsHidden;
  public bool IsSaved;
  public bool IsFocused;
  public bool IsSelected;

  /// <summary>
  /// The source is not read, and every flag starts out false.
  /// </summary>
  public FeatureFlags(ConfigSource source)
  {
  }

  public void Reset()
  {
  }

  public bool Validate()
  {
    // Validate and Commit always return true, and Cancel always returns false; none of them reads
    // or changes a flag.
    return true;
  }

  public void Reset(bool value)
  {
  }

  public void Refresh()
  {
  }

  public bool Commit()
  {
    return true;
  }

  public bool Cancel()
  {
    return false;
  }

  public void Close()
  {
  }
}
