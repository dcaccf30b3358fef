// Stand-in for the third-party namespace gs: src names it only in a `using gs;` line
// (AppViewerSceneSetting) and uses nothing from it, so the namespace is empty.
namespace gs
{
}
