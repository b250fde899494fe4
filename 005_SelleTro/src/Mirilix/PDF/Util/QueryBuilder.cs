/*
 * Collects key/value parameters in the order they are added and renders them as
 * "BaseUrl?key=value&key=value". Only values pass through WebUtil.BBUrlEncode, together with the
 * case flag; keys are appended as given. Sort reorders the stored list in place, so call it before
 * ToString or GetQuery to get sorted output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mirilix.Foundation.Core;

namespace Mirilix.PDF.Util
{
    public class QueryParameter
    {

        public QueryParameter()
        {

        }

        public string Key
        {
            get;
            set;
        }

        public string Value
        {
            get;
            set;
        }

    }

    public class QueryBuilder : IQueryBuilder
    {

        private string m_sBaseUrl;



        /// <summary>
        /// Duplicate keys are kept as separate entries and all of them are emitted.
        /// </summary>
        private List<QueryParameter> m_oParameters;

        /// <summary>
        /// The base URL is empty here, so ToString yields "?a=1" with nothing before the "?".
        /// </summary>
        public QueryBuilder()
            : this(string.Empty)
        {



        }

        public QueryBuilder(string pBaseUrl)
        {
            this.m_sBaseUrl = pBaseUrl;

            m_oParameters = new List<QueryParameter>();
        }

        public string BaseUrl
        {
            get { return m_sBaseUrl; }
        }

        public bool UpperCase { get; set; }

        public void AddParameter(KeyValuePair<string, string> pParameter)
        {
            AddParameter(pParameter.Key, pParameter.Value);
        }

        public void AddParameter(string pKey, string pValue)
        {
            m_oParameters.Add(new QueryParameter()
            {
                Key = pKey,
                Value = pValue
            });
        }

        /// <summary>
        /// Puts "&amp;" before every pair except the first, so ("a","1"),("b","2") renders as "a="
        /// plus the encoded "1", then "&amp;b=" plus the encoded "2". An empty list returns an
        /// empty string.
        /// </summary>
        public string GetQuery(bool pUpper = false)
        {
            bool sFirst = true;

            StringBuilder oBuilder = new StringBuilder();

            foreach (QueryParameter oParameter in m_oParameters)
            {
                if (!sFirst)
                    oBuilder.Append("&");

                oBuilder.Append(oParameter.Key + "=" + WebUtil.BBUrlEncode(oParameter.Value, pUpper));
                
                sFirst = false;
            }

            return oBuilder.ToString();
        }

        /// <summary>
        /// Orders by key, then by value when keys are equal, using culture-sensitive
        /// string.CompareTo; a null key on the left-hand item throws.
        /// </summary>
        public void Sort()
        {
            m_oParameters.Sort((x, y) =>
            {
                if (x.Key == y.Key)
                    return x.Value.CompareTo(y.Value);
                else
                    return x.Key.CompareTo(y.Key);
            });
        }

        /// <summary>
        /// The "?" is always added, even when there are no parameters, and the UpperCase property
        /// chooses the encoding case.
        /// </summary>
        public override string ToString()
        {
            return BaseUrl + "?" + GetQuery(UpperCase);
        }
    }
}
