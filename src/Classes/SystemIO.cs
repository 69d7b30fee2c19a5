namespace MenuRCL.Classes
{
  public static class SystemIO
  {
    /// <summary>
    /// Cuts path at its last '\' or '/'. With no separator, Start is "" and LastPanel the whole
    /// path.
    /// </summary>
    public static PathSplit StripLastPanel(string path)
    {
      int last = path.LastIndexOfAny(new[] { '\\', '/' });
      return new PathSplit
      {
        Path = path,
        Start = last < 0 ? "" : path.Substring(0, last),
        LastPanel = path.Substring(last + 1)
      };
    }
  }
}
