/*
 * Models e-mail template rows and finds them in a session: EmailTemplate holds one template's
 * recipients, subject, body and data type; EmailTemplates lists the session's EmailTemplate rows,
 * and NameKey picks one out by name. The module builds a new table view on each call, all over the
 * same session.
 */
using System;
using System.Collections;
using System.Linq;
using Soneta.Business;

namespace Selrator.Enova.EmailTemplates
{
    public class EmailTemplate : Row
    {
        public string? Name { get; set; }

        public Type? DataType { get; set; }

        public string? To { get; set; }

        public string? CC { get; set; }

        public string? BCC { get; set; }

        public string? Subject { get; set; }

        public string? Content { get; set; }
    }

    public class EmailTemplates(Session session) : IEnumerable
    {
        public NameKey WgName => new(this);

        public IEnumerator GetEnumerator() => session.Rows.OfType<EmailTemplate>().GetEnumerator();

        public class NameKey(EmailTemplates table)
        {
            /// <summary>
            /// Returns the first row with that name, or null if there is none, so a duplicate name
            /// hides every later row.
            /// </summary>
            public EmailTemplate? this[string name] => table.Cast<EmailTemplate>().FirstOrDefault(t => t.Name == name);
        }
    }

    public class EmailTemplatesModule(Session session)
    {
        public static EmailTemplatesModule GetInstance(Session session) => new(session);

        public static EmailTemplatesModule GetInstance(Context context) => new(context.Session);

        public EmailTemplates EmailTemplates => new(session);
    }
}
