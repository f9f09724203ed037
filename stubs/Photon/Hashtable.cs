// Stand-in for Photon's ExitGames.Client.Photon.Hashtable: a dictionary of object keys and values.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
    }
}
