/// <summary>
/// Plain data row for one card at one advancement level: base stats, two item id/value pairs, and
/// two talents, each with a name, icon, skill id, type and value. It has no behaviour.
/// </summary>
public class PELVELIACharacterAdvancedStruct
{
    public int cardid;
    public int level;
    public float fb;
    public float hp;
    public float sb;
    public float speed;
    public int item1_id;
    public int item1_value;
    public int item2_id;
    public int item2_value;
    public string talent1_name;       //天赋1名字
    public string talent1_icon;       //天赋1icon路径
    public int talent1_id;           //天赋技能ID
    public int talent1_type;         //天赋类型
    public float talent1_value;       //天赋数值
    public string talent2_name;       //天赋2名字
    public string talent2_icon;       //天赋2icon路径
    public int talent2_id;           //天赋技能ID
    public int talent2_type;         //天赋类型
    public float talent2_value;       //天赋数值
}
