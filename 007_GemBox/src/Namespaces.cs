// The namespaces the files name in their using directives, declared here so that a file does not
// depend on which other files of the namespace are in the build.
namespace GemBox.Collections { }
namespace GemBox.Email.Calendar { }
namespace GemBox.Email.Exchange.Soap { }
namespace GemBox.Email.Graph { }
namespace GemBox.Email.Imap.Protocol { }
namespace GemBox.Email.Mime { }
namespace GemBox.Email.Msg.Properties { }
namespace GemBox.Email.Security { }
namespace GemBox.Email.Smtp.Protocol { }
namespace GemBox.Soap.Attributes { }
