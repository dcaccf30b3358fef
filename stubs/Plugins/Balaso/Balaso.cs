// Stand-in for the Balaso tracking-consent plug-in (App Tracking Transparency): src names it
// only in `using Balaso;` lines and uses nothing from it, so the namespace is empty.
namespace Balaso
{
}
