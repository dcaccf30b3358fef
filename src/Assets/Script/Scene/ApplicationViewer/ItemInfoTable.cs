// AppViewerSceneSettingがusingしている名前空間.
namespace ItemInfoTable { }
