/// <summary>
/// Holds the default Yarn start node name that DialogState uses as its initial start node.
/// </summary>
public class DialogUtils
{

    public const string YARN_START_NODE = "Start";


}
