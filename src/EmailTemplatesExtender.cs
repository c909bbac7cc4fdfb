/*
 * Backs a template-editing form: it keeps the current EmailTemplate, mirrors it into the shared
 * Context, and exposes read-only flags, a type name mapped to Row subclasses and a template name
 * selector. Adding and removing templates, and inserting picked fields into To, CC, BCC, Subject
 * and Content, each run inside a Logout transaction committed with CommitUI. Field picking opens
 * AddDatabaseFieldParams, which reads the template back from the Context that the Template setter
 * fills, so a template must be set before picking.
 */
using System;
using System.Linq;
using Soneta.Business;

namespace Selrator.Enova.EmailTemplates.UI
{
    public class EmailTemplatesExtender
    {
        /// <summary>
        /// Maps the simple name of every loaded Row subclass to its type; it is built once per
        /// instance, so names must be unique across loaded assemblies.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, Type> dataTypes = AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(a => a.GetTypes()).Where(t => t.IsSubclassOf(typeof(Row))).ToDictionary(t => t.Name);

        private System.Reflection.Assembly? compiledAssembly;

        [Context]
        public Session? Session { get; set; }

        [Context]
        public Context? Context { get; set; }

        EmailTemplate? template;
        [Context(Required = false)]
        public EmailTemplate? Template
        {
            get => template;

            // Each change is pushed into Context so that dialogs built from it, such as
            // AddDatabaseFieldParams, see the current template; null removes it instead.
            set
            {
                if (value != template)
                {
                    if (value == null)
                    {
                        Context!.Remove(typeof(EmailTemplate));
                    }
                    else
                    {
                        Context!.Set(value);
                    }
                }
                template = value;
            }
        }

        public bool IsReadOnlyRemoveTemplate => Template == null;

        /// <summary>
        /// Adding is blocked while the current template still has a blank name, as right after
        /// AddTemplate.
        /// </summary>
        public bool IsReadOnlyAddTemplate => Template != null && string.IsNullOrWhiteSpace(Template.Name);

        public string TypeName => Template?.DataType?.Name ?? "";

        public bool IsReadOnlyPostalData => string.IsNullOrWhiteSpace(Template?.Name);

        public bool IsReadOnlyPropertyEdit => string.IsNullOrWhiteSpace(Template?.Name);

        public string Type
        {
            get => Template?.DataType?.Name ?? string.Empty;

            set
            {
                // A name not found in dataTypes clears the data type instead of throwing.
                Template!.DataType = dataTypes.ContainsKey(value) ? dataTypes[value] : null;
            }
        }

        public string TemplateSelector
        {
            get => Template?.Name ?? string.Empty;
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    Template = null;
                }
                Template = EmailTemplatesModule.GetInstance(Session!).EmailTemplates.WgName[value];
            }
        }

        public void AddTemplate()
        {
            using (ITransaction trans = Session!.Logout(true))
            {
                // The new row becomes current and enters Context through the Template setter.
                Template = Session.AddRow(new EmailTemplate());
                trans.CommitUI();
            }
        }

        public void RemoveTemplate()
        {
            if (Template == null)
            {
                return;
            }
            using (ITransaction trans = Template.Session.Logout(true))
            {
                Template.Delete();
                // Clearing the template also removes it from Context.
                Template = null;
                trans.CommitUI();
            }
        }

        public object GetListTemplateSelector()
        {
            // Supplies the lookup values for TemplateSelector, one name per template.
            return EmailTemplatesModule.GetInstance(Context!).EmailTemplates.Cast<EmailTemplate>().Select(s => s.Name).ToArray();
        }

        /// <summary>
        /// Opens the field dialog; on confirm, a non-blank Field such as Name is passed to the
        /// setter wrapped in braces as {Name} and appended.
        /// </summary>
        private object? PickField(Action<string> setter)
        {
            return QueryContextInformation.Create<AddDatabaseFieldParams>(pars =>
            {
                if (!string.IsNullOrWhiteSpace(pars.Field))
                {
                    using (ITransaction trans = pars.Session!.Logout(true))
                    {
                        setter($"{{{pars.Field}}}");
                        trans.CommitUI();
                    }
                }

                return null;
            });
        }

        public object? PickFieldDo()
        {
            return PickField(value => Template!.To += value);
        }

        public object? PickFieldCC()
        {
            return PickField(value => Template!.CC += value);
        }

        public object? PickFieldBCC()
        {
            return PickField(value => Template!.BCC += value);
        }

        public object? PickFieldSubject()
        {
            return PickField(value => Template!.Subject += value);
        }

        public object? PickFieldContent()
        {
            return PickField(value => Template!.Content += value);
        }
    }
}
