// Namespaces of the maker's libraries that the program imports with a using but calls nothing from.
namespace C_UsLibDataGridView
{
}

namespace C_EmailEditor
{
}

namespace C_DataModuls
{
}

namespace modDBLocal
{
}
