// Imported by GameDataManager; nothing in it is used.
namespace ServerDatabase.Items
{
}
