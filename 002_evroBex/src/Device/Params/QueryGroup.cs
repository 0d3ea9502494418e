/*
 * Inventory query grouping: which tags are selected (All, Deasserted or Asserted), the session
 * S0–S3, and target A or B. All three are stored as given.
 */
namespace evroBex.Device.Params
{
    public class QueryGroup
    {

        public QueryGroupSelected Selected { get; set; }

        public Session Session { get; set; }

        public Target Target { get; set; }


        public QueryGroup(QueryGroupSelected selected, Session session, Target target)
        {
            Selected = selected;
            Session = session;
            Target = target;
        }

        public override string ToString() => string.Format("QueryGroup Selected: {0}, Session: {1}, Target: {2}", Selected, Session, Target);

    }
}
