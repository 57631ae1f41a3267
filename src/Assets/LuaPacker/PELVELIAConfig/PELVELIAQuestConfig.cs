/// <summary>
/// Shared quest fields: a target type, count and item; amounts for exp, gem, coin and other
/// currencies; an item string; and a request level. Three subclasses add, in turn, a prerequisite
/// id and progress, a start and end time, or a detail string. The amounts are auto-properties, not
/// fields, which matters to serializers that treat the two differently.
/// </summary>
public class PELVELIABaseQuestConfig
{
	public int id;
	public string icon;
	public string name;
	public int targettype;
	public int targetnum;
    public int targetitem;

	public int exp{set;get;}       
	public int gem{set;get;}        
	public int coin{set;get;}      
	public int skillpoint{set;get;}    
  public int reputation{set;get;}    
  public int warriorcoin{set;get;}    
  public int devotion{set;get;}    
  public int energy{set;get;}  
 
  public string item{set;get;}   
  public int requestlevel;       
  public string description;    
}

public class PELVELIAQuestConfig : PELVELIABaseQuestConfig
{
	public int prequestid;  
	public int requestprogress;   
}

public class PELVELIAEventConfig : PELVELIABaseQuestConfig
{
	public string starttime;
	public string endtime;
}

public class PELVELIAMainlineQuestConfig : PELVELIABaseQuestConfig
{
  public string detail;    
}
