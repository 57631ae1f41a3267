/// <summary>
/// An integer x/y point, and a world record holding an id, a name and an array of such points.
/// </summary>
public class PELVELIAPoint {
	public int x;
	public int y;
}

public class PELVELIAWorldConfig
{
  public string id ;
  public string name ;
  public PELVELIAPoint[] pointlist ;
}
