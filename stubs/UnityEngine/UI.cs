// Stand-in namespaces so that the game's `using UnityEngine.UI;` and `using UnityEngine.EventSystems;`
// lines compile; the game uses nothing from them.
namespace UnityEngine.UI {
	internal class Unused {
	}
}

namespace UnityEngine.EventSystems {
	internal class Unused {
	}
}
