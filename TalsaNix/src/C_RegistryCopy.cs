/*
 * Copies a registry key recursively: every value of src is written to dst with its original kind,
 * then each subkey is created or opened under dst and filled the same way.
 */
using Microsoft.Win32;
using System.Windows.Forms;

namespace TalsaNix
{
  public static class C_RegistryCopy
  {
    public static void CopyTo(this RegistryKey src, RegistryKey dst)
    {
      foreach (var name in src.GetValueNames())
        dst.SetValue(name, src.GetValue(name), src.GetValueKind(name));

      foreach (var child in src.GetSubKeyNames())
        using (var key = src.OpenSubKey(child))
        {
          var newChild = dst.CreateSubKey(child);
          CopyTo(key, newChild);
        }
    }
  }
}
