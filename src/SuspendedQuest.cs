/// <summary>
/// A quest left part-way through: its name and the node to resume at.
/// </summary>
[System.Serializable]
public class SuspendedQuest
{
    public string Name;
    public int NodeID;
}
