/*
 * Holds the field picked in a lookup dialog, offering the data type of the context's EmailTemplate
 * as its list.
 */
using Soneta.Business;
using Soneta.Types;

namespace Selrator.Enova.EmailTemplates.UI
{
    public class AddDatabaseFieldParams : ContextBase
    {
        public AddDatabaseFieldParams(Context context) : base(context) { }

        [ControlEdit(ControlEditKind.LookupList)]
        [Caption("Pole")]
        public string Field { get; set; }

        public object GetListField()
        {
            EmailTemplate? template = Context[typeof(EmailTemplate), false] as EmailTemplate;

            // With no template in the context the list source is null.
            return template?.DataType;
        }
    }
}
