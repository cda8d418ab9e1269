namespace EasyEmailClient
{
    /// <summary>
    /// Data of the mail client that C_Messages keeps beside its message tables; it holds nothing
    /// that the mail code reads yet.
    /// </summary>
    public class C_Data
    {
    }
}
