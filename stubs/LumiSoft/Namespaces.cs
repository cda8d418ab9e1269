// Stand-in for LumiSoft.Net: namespaces the mail code names in using directives but takes no type from.
namespace LumiSoft.Net.TCP { }
namespace LumiSoft.Net.POP3 { }
namespace LumiSoft.Net.SMTP { }
namespace LumiSoft.Net.Mime { }
