// Imported by Table; the table types themselves are in the global namespace.
namespace RenlaVo.Oasis
{
}
