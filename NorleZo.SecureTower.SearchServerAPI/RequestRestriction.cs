/*
 * Defines the node classes of a search restriction tree. Every node records its
 * RequestRestrictionType once, and each constructor passes that type down to the base. Unary and
 * binary nodes hold child operands for combining other nodes. Operation nodes name a field and
 * carry the values to search for.
 */
using System;

namespace NorleZo.SecureTower.SearchServerAPI
{
    /// <summary>
    /// Type is set only by the constructor, and the private setter keeps it fixed after that.
    /// </summary>
    internal class RequestRestriction : IRequestRestriction
    {
        public RequestRestriction(RequestRestrictionType type)
        {
            this.Type = type;
        }

        public RequestRestrictionType Type
        {
            get;
            private set;
        }
    }

    class RequestRestrictionUnary : RequestRestriction, IRequestRestrictionUnary
    {
        public RequestRestrictionUnary(RequestRestrictionType type)
            : base(type)
        {
        }

        public IRequestRestriction Operand1 { get; set; }
    }

    /// <summary>
    /// Inherits Operand1 from the unary class and adds Operand2. Neither operand is checked, so
    /// either can be null.
    /// </summary>
    class RequestRestrictionBinary : RequestRestrictionUnary, IRequestRestrictionBinary
    {
        public RequestRestrictionBinary(RequestRestrictionType type)
            : base(type)
        {
        }

        public IRequestRestriction Operand2 { get; set; }
    }

    class RequestRestrictionOperation : RequestRestriction, IRequestRestrictionOperation
    {
        public RequestRestrictionOperation(RequestRestrictionType type)
            : base(type)
        {
        }

        public string FieldName { get; set; }
    }

    /// <summary>
    /// Both bounds are nullable, so either one can be left unset.
    /// </summary>
    class RequestRestrictionOperationDateRangeSearch : RequestRestrictionOperation, IRequestRestrictionOperationDateRangeSearch
    {
        public RequestRestrictionOperationDateRangeSearch(RequestRestrictionType type)
            : base(type)
        {
        }

        public DateTime? StartValue { get; set; }
        public DateTime? EndValue { get; set; }
    }

    /// <summary>
    /// Derives directly from RequestRestriction, so it has no FieldName. Text starts as
    /// String.Empty rather than null.
    /// </summary>
    class RequestRestrictionOperationDocumentTextSearch : RequestRestriction, IRequestRestrictionOperationDocumentTextSearch
    {
        public RequestRestrictionOperationDocumentTextSearch(RequestRestrictionType type)
            : base(type)
        {
        }

        private string _text = String.Empty;
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }
    }

    /// <summary>
    /// Both bounds are nullable int, so either one can be left unset.
    /// </summary>
    class RequestRestrictionOperationIntRangeSearch : RequestRestrictionOperation, IRequestRestrictionOperationIntRangeSearch
    {
        public RequestRestrictionOperationIntRangeSearch(RequestRestrictionType type)
            : base(type)
        {
        }

        public int? StartValue { get; set; }
        public int? EndValue { get; set; }
    }

    class RequestRestrictionOperationIntSearch : RequestRestrictionOperation, IRequestRestrictionOperationIntSearch
    {
        public RequestRestrictionOperationIntSearch(RequestRestrictionType type)
            : base(type)
        {
        }

        public int? Value { get; set; }
    }

    /// <summary>
    /// Besides IPAddress1, carries an optional date field name and start and end dates. The OSCAR
    /// generator sets only FieldName and IPAddress1, leaving the date members unset.
    /// </summary>
    class RequestRestrictionOperationIPAddressSearch : RequestRestrictionOperation, IRequestRestrictionOperationIPAddressSearch
    {
        public RequestRestrictionOperationIPAddressSearch(RequestRestrictionType type)
            : base(type)
        {
        }

        public string IPAddress1 { get; set; }
		
		public string DateFieldName { get; set; }
		public DateTime? StartDate{ get; set; }
		public DateTime? EndDate { get; set; }
    }

    /// <summary>
    /// Adds IPAddress2 as a second address. It inherits IPAddress1 and the date members from the
    /// single-address search.
    /// </summary>
    class RequestRestrictionOperationIPAddressRangeSearch : RequestRestrictionOperationIPAddressSearch, IRequestRestrictionOperationIPAddressRangeSearch
    {
        public RequestRestrictionOperationIPAddressRangeSearch(RequestRestrictionType type)
            : base(type)
        {
        }

        public string IPAddress2 { get; set; }
    }

    /// <summary>
    /// Bounds are nullable TimeSpan values, so either one can be left unset.
    /// </summary>
    class RequestRestrictionOperationTimeRangeSearch : RequestRestrictionOperation, IRequestRestrictionOperationTimeRangeSearch
    {
        public RequestRestrictionOperationTimeRangeSearch(RequestRestrictionType type)
            : base(type)
        {
        }

        public TimeSpan? StartValue { get; set; }
        public TimeSpan? EndValue { get; set; }
    }
}
