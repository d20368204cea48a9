/// <summary>
/// Holds a crew member's name, model name and dress person type, all filled in by the constructor.
/// </summary>
public class CrewModelInfo
{
    public string name;
    public string ModelName;
    public DressPersonType personType;
    public CrewModelInfo(string name,string modelName,DressPersonType type)
    {
        this.name = name;
        ModelName = modelName;
        this.personType = type;
    }
}
