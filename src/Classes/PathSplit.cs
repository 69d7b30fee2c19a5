namespace MenuRCL.Classes
{
  /// <summary>
  /// A path cut at its last separator: Start is all before it and LastPanel all after it. Path is
  /// the path that was cut.
  /// </summary>
  public class PathSplit
  {
    public string Path { get; set; } = "";
    public string Start { get; set; } = "";
    public string LastPanel { get; set; } = "";
  }
}
