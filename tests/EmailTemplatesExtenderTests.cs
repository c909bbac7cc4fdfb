/*
 * Checks the e-mail templates extender on a session that starts empty: adding and naming
 * templates, choosing one by name into the context, removing it, the read-only flags that follow,
 * picking a data type by name and putting a field into text through a query. Add and Pick drive
 * the extender as the form would.
 */
using Selrator.Enova.EmailTemplates.UI;
using Soneta.Business;
using Xunit;

namespace Selrator.Enova.EmailTemplates.Tests
{
    public class EmailTemplatesExtenderTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with an empty session
        /// and context.
        /// </summary>
        private readonly Context context = new(new Session());

        private readonly EmailTemplatesExtender extender;

        public EmailTemplatesExtenderTests()
        {
            extender = new() { Session = context.Session, Context = context };
        }

        /// <summary>
        /// AddTemplate leaves the new row in extender.Template, which is then named and returned.
        /// </summary>
        private EmailTemplate Add(string name)
        {
            extender.AddTemplate();
            extender.Template!.Name = name;
            return extender.Template;
        }

        [Fact]
        public void ChoosesTemplateByName()
        {
            EmailTemplate welcome = Add("Welcome");
            Add("Offer");
            // The names come back in the order the templates were added.
            Assert.Equal(["Welcome", "Offer"], (string[])extender.GetListTemplateSelector());
            extender.TemplateSelector = "Welcome";
            Assert.Same(welcome, context[typeof(EmailTemplate), false]);
            // An empty name matches no template, so the context holds none.
            extender.TemplateSelector = "";
            Assert.Null(context[typeof(EmailTemplate), false]);
        }

        [Fact]
        public void BlocksAddingUntilTemplateHasName()
        {
            extender.AddTemplate();
            // Adding stays blocked while the new template still has no name.
            Assert.True(extender.IsReadOnlyAddTemplate);
            extender.Template!.Name = "Welcome";
            Assert.False(extender.IsReadOnlyAddTemplate);
        }

        [Fact]
        public void RemovesChosenTemplate()
        {
            Add("Welcome");
            Add("Offer");
            extender.TemplateSelector = "Welcome";
            extender.RemoveTemplate();
            Assert.Equal(["Offer"], (string[])extender.GetListTemplateSelector());
            Assert.Null(context[typeof(EmailTemplate), false]);
            // After removal nothing is chosen, so removing is blocked as well.
            Assert.True(extender.IsReadOnlyRemoveTemplate);
        }

        [Fact]
        public void LocksEditingUntilTemplateHasName()
        {
            extender.AddTemplate();
            Assert.True(extender.IsReadOnlyPostalData && extender.IsReadOnlyPropertyEdit);
            extender.Template!.Name = "Welcome";
            Assert.False(extender.IsReadOnlyPostalData || extender.IsReadOnlyPropertyEdit);
        }

        [Fact]
        public void ChoosesDataTypeByName()
        {
            Add("Welcome");
            extender.Type = "EmailTemplate";
            Assert.Equal("EmailTemplate", extender.TypeName);
            extender.Type = "Nothing";
            // An unknown type name clears the DataType that EmailTemplate had set.
            Assert.Null(extender.Template!.DataType);
        }

        [Fact]
        public void InsertsFieldIntoText()
        {
            EmailTemplate template = Add("Welcome");
            Pick(extender.PickFieldSubject(), "Name");
            Pick(extender.PickFieldContent(), "Subject");
            // An empty field name inserts nothing, so BCC stays null.
            Pick(extender.PickFieldBCC(), "");
            Assert.Equal("{Name}", template.Subject);
            Assert.Equal("{Subject}", template.Content);
            Assert.Null(template.BCC);
        }

        /// <summary>
        /// Plays the host's field picker: the chosen field goes to the query in a params object.
        /// </summary>
        private void Pick(object? query, string field)
        {
            ((QueryContextInformation)query!).Accept(new AddDatabaseFieldParams(context) { Field = field });
        }
    }
}
