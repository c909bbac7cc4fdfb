// Does the ERP host's part: opens the e-mail templates form and plays the user's actions from standard input.
using System;
using System.Linq;
using System.Reflection;
using Selrator.Enova.EmailTemplates.UI;
using Soneta.Business;

namespace Selrator.Enova.EmailTemplates.Example
{
    public static class Program
    {
        /// <summary>
        /// Each input line either sets a writable string property as Name=value or names a public
        /// parameterless method of the extender, and the form's state is then printed on one line.
        /// </summary>
        public static void Main()
        {
            Session session = new();
            Context context = new(session);
            EmailTemplatesExtender extender = new() { Session = session, Context = context };
            string? line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] parts = line.Split('=', 2);
                // The extender is searched before the current template, so a name found on both
                // goes to the extender; with no template, target is null and Find gives null.
                object? target = Find(extender, parts[0]) != null ? extender : extender.Template;
                PropertyInfo? property = Find(target, parts[0]);
                // The whole line is the method name, so a line holding = never finds a method.
                MethodInfo? method = typeof(EmailTemplatesExtender).GetMethod(line, Type.EmptyTypes);
                if (parts.Length == 2 && property != null)
                {
                    using (ITransaction trans = session.Logout(true))
                    {
                        property.SetValue(target, parts[1]);
                        trans.CommitUI();
                    }
                }
                else if (method?.Invoke(extender, null) is QueryContextInformation query)
                {
                    // A returned query stands for a field picker: the list type's fields are
                    // shown, the next input line is the chosen field, and Accept applies it.
                    AddDatabaseFieldParams pars = new(context);
                    Type? type = pars.GetListField() as Type;
                    Console.WriteLine("Fields: " + string.Join(", ", type?.GetProperties().Select(p => p.Name) ?? []));
                    pars.Field = Console.ReadLine() ?? "";
                    query.Accept(pars);
                }
                else if (method == null)
                {
                    // A bare property name ends here too, as does Subject=x while no template is
                    // chosen.
                    Console.WriteLine($"No member named {parts[0]}");
                    continue;
                }
                // As the host's [Context(Required = false)] does.
                extender.Template = context[typeof(EmailTemplate), false] as EmailTemplate;
                EmailTemplate? t = extender.Template;
                Console.WriteLine(string.Join(" | ", string.Join(",", (string?[])extender.GetListTemplateSelector()),
                    extender.TemplateSelector, extender.TypeName, t?.To, t?.CC, t?.BCC, t?.Subject, t?.Content,
                    extender.IsReadOnlyAddTemplate, extender.IsReadOnlyRemoveTemplate, extender.IsReadOnlyPostalData, extender.IsReadOnlyPropertyEdit));
            }
        }

        /// <summary>
        /// Only writable string properties count; a property of any other type is treated as not
        /// found.
        /// </summary>
        private static PropertyInfo? Find(object? target, string name) =>
            target?.GetType().GetProperty(name) is PropertyInfo p && p.PropertyType == typeof(string) && p.CanWrite ? p : null;
    }
}
