// Stand-in for namespaces the files name only in `using` lines: a namespace exists only when it
// holds a type, so each gets one internal placeholder that nothing uses.
namespace behaviac { internal class NamespacePlaceholder { } }
namespace Boomlagoon.JSON { internal class NamespacePlaceholder { } }
namespace InAppPurchase { internal class NamespacePlaceholder { } }
namespace UnityCode { internal class NamespacePlaceholder { } }
namespace Behave.Unity.Runtime { internal class NamespacePlaceholder { } }
namespace Behave.Unity.Assets { internal class NamespacePlaceholder { } }
