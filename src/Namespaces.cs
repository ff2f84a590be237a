/*
 * Namespaces that scripts import but that hold none of the types they use.
 */
namespace EventFlowControl { }
namespace GameDataEditor { }
namespace GameData { }
namespace Engine { }
namespace GameWorker { }
namespace GameDataConst { }
namespace DecalSystem { }
namespace EOProto.CS.MainServer { }
namespace YIic.GL { }
namespace EOA4.UI { }
