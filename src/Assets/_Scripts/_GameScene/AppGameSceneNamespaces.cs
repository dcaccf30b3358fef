// AppGameSceneがusingしている名前空間.
namespace aeUI { }
namespace aeState { }
namespace aeTask { }
