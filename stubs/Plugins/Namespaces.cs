// Stand-in for plugin namespaces that src names only in using lines (DOTween, UPersi, SuperStorage, AssetBundles): one placeholder type makes each exist.
namespace DG.Tweening { internal static class NamespaceAnchor { } }
namespace UPersi { internal static class NamespaceAnchor { } }
namespace SuperStorageSpace { internal static class NamespaceAnchor { } }
namespace AssetBundles { internal static class NamespaceAnchor { } }
