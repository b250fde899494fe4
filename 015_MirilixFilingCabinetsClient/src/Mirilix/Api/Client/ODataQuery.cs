/*
 * Builds an OData query-string suffix through chained calls that change this instance and return
 * it. Serialize reads the accumulated paging and filter state without clearing it, so serializing
 * a reused instance repeats earlier clauses.
 */
using System.Text;

namespace Mirilix.Api.Client
{
    public class ODataQuery
    {
        /// <summary>
        /// Holds filter clauses and connectors in call order. Two Filter calls are joined only if
        /// FilterAnd or FilterOr is called between them.
        /// </summary>
        private readonly StringBuilder _filter;

        private string _orderBy;
        private int _skip;
        private int _top;

        public ODataQuery()
        {
            _filter = new StringBuilder();
            _orderBy = "";
        }

        public ODataQuery Skip(int value)
        {
            _skip = value;
            return this;
        }

        public ODataQuery Top(int value)
        {
            _top = value;
            return this;
        }

        public ODataQuery Filter(string filterName, string constraint, string value)
        {
            // Single quotes are doubled, as OData escapes them: value O'Neil gives name eq
            // 'O''Neil'. A null value gives an empty quoted literal ''.
            var filter = $"{filterName} {constraint} '{value?.Replace("'", "''")}'";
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
            var query = new StringBuilder();
            var filter = _filter.ToString();

            if (_top > 0 || _skip > 0 || !string.IsNullOrEmpty(_orderBy) || !string.IsNullOrEmpty(filter))
            {
                // Skip and top are always written together once any option is set: Top(10) alone
                // gives &$skip=0&$top=10. With nothing set, the result is an empty string.
                query.Append($"&$skip={_skip}&$top={_top}");
                if (!string.IsNullOrEmpty(_orderBy))
                {
                    query.Append($"&$orderby={_orderBy}");
                }

                if (!string.IsNullOrEmpty(filter))
                {
                    query.Append($"&$filter={System.Uri.EscapeDataString(filter)}");
                }
            }

            return query.ToString();
        }
    }
}
