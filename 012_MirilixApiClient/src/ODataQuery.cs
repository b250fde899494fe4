/*
 * Builds an OData query-string suffix through chained calls that store skip and top and append
 * filter clauses and connectors into one buffer. Serialize then turns these into text such as
 * "?$skip=10&$top=5&$filter=...".
 */
using System.Text;

namespace Mirilix.Api.Client
{
    public class ODataQuery
    {
        private StringBuilder _filter;
        private string _orderBy;

        private int _skip;
        private int _top;

        public ODataQuery()
        {
            _filter = new StringBuilder();
        }

        public ODataQuery Skip(int value)
        {
            _skip = value;
            return this;
        }

        /// <summary>
        /// A zero or negative top leaves $top out of the output.
        /// </summary>
        public ODataQuery Top(int value)
        {
            _top = value;
            return this;
        }

        /// <summary>
        /// Each value is quoted with inner single quotes doubled, so Filter("Name", "eq", "O'Neil")
        /// appends Name eq 'O''Neil'; a null value gives ''. Filter calls join with no separator,
        /// so put FilterAnd or FilterOr between them.
        /// </summary>
        public ODataQuery Filter(string filterName, string constraint, string value)
        {
            var filter = string.Format("{0} {1} '{2}'", filterName, constraint, value?.Replace("'", "''"));
            _filter.Append(filter);
            return this;
        }

        public ODataQuery FilterOr()
        {
            _filter.Append(" or ");
            return this;
        }

        public ODataQuery FilterAnd()
        {
            _filter.Append(" and ");
            return this;
        }

        public string Serialize()
        {
            var sb = new StringBuilder();
            var filterString = _filter.ToString();

            // Returns an empty string when nothing is set; otherwise skip is always emitted and top
            // only when positive, e.g. "?$skip=0" when only a filter is given.
            if (_top > 0 || _skip > 0 || !string.IsNullOrEmpty(_orderBy) || !string.IsNullOrEmpty(filterString))
            {
                // Skip is written first and unconditionally, so it also carries the leading '?'
                // for the later '&' parts.
                sb.Append(string.Format("?$skip={0}", _skip));
                if (_top > 0)
                {
                    sb.Append(string.Format("&$top={0}", _top));
                }

                if (!string.IsNullOrEmpty(_orderBy))
                {
                    sb.Append(string.Format("&$orderby={0}", _orderBy));
                }

                if (!string.IsNullOrEmpty(filterString))
                {
                    // The filter is URL-encoded, so '&', '#', '+' or '%' in a value stay in the filter.
                    sb.Append(string.Format("&$filter={0}", System.Uri.EscapeDataString(filterString)));
                }
            }

            return sb.ToString();
        }
    }
}
