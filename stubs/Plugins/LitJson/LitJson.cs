// Stand-in for the LitJson library: src names it only in `using LitJson;` lines and uses
// nothing from it (the JSON it reads goes through aeJson), so the namespace is empty.
namespace LitJson
{
}
