// Imported by Public_Argument; nothing in it is used.
namespace DyingAI
{
}
