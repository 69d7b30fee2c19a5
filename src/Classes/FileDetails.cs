namespace MenuRCL.Classes
{
  /// <summary>
  /// The folder that ButtonList's destination tree starts from.
  /// </summary>
  public class FileDetails
  {
    public string Path { get; set; } = "";
  }
}
