// Stand-in for Unity namespaces that src imports but uses nothing from (Unity engine, not rebuilt).
namespace UnityEngine.Audio { internal class Placeholder { } }
namespace UnityEngine.iOS { internal class Placeholder { } }
namespace UnityEngine.U2D { internal class Placeholder { } }
namespace UnityEngine.Serialization { internal class Placeholder { } }
