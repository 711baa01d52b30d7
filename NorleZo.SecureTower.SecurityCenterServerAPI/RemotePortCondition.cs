/*
 * Builds an integer search restriction on the remote-port column from one or two port strings and
 * a condition type, and negates it for NotEqual and OutOfRange. Unlike the IP condition, it leaves
 * the restriction null when nothing usable is entered or a value fails to parse, so a null result
 * means no restriction was built.
 */
using System;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.CommonInformation;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    [Serializable]
    public class RemotePortCondition : PortCondition
    {
        #region Constructors
        public RemotePortCondition()
            : base()
        { }

        public RemotePortCondition( string port )
        {
            this.Parameter1 = port;
        }

        public RemotePortCondition( string port, ConditionType selectedConditionType )
        {
            this.Parameter1 = port;
            this.SelectedConditionType = selectedConditionType;
        }

        public RemotePortCondition( string portFirst, string portSecond )
        {
            this.Parameter1 = portFirst;
            this.Parameter2 = portSecond;
        }

        public RemotePortCondition( string portFirst, string portSecond, ConditionType selectedConditionType )
        {
            this.Parameter1 = portFirst;
            this.Parameter2 = portSecond;
            this.SelectedConditionType = selectedConditionType;
        }
        #endregion

        #region Properties and members
        public override string ConditionParameterString
        {
            get
            {
                return "Remote port";
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Создает SearchRequest на основе заданных параметров условия
        /// </summary>
        /// <param name="request">возвращает тестовую строку запроса</param>
        /// <param name="requestRestriction">возвращает дерево операций запроса</param>
        public override void GetSearchRequest( out string request, out IRequestRestriction requestRestriction )
        {
            // request is always empty; only requestRestriction carries the search.
            request = string.Empty;
            requestRestriction = null;
            try
            {
                // Range types need only one bound: an empty Parameter1 becomes 0 and an empty
                // Parameter2 becomes int.MaxValue. So InRange with "" and "1024" searches 0 to
                // 1024, and OutOfRange with "8000" and "" becomes NOT 8000 to int.MaxValue.
                if( ( this.SelectedConditionType == ConditionType.InRange ) || ( this.SelectedConditionType == ConditionType.OutOfRange ) )
                {
                    // With both fields empty, no restriction is built and the result stays null.
                    if( !string.IsNullOrEmpty( this.Parameter1 ) || !string.IsNullOrEmpty( this.Parameter2 ) )
                    {
                        int firstValue = string.IsNullOrEmpty( this.Parameter1 ) ? 0 : int.Parse( this.Parameter1 );
                        int secondValue = string.IsNullOrEmpty( this.Parameter2 ) ? int.MaxValue : int.Parse( this.Parameter2 );

                        requestRestriction = RequestRestrictionsProcessor.Create_IntRangeSearch_RequestRestriction();
                        ( ( IRequestRestrictionOperationIntRangeSearch )requestRestriction ).StartValue = firstValue;
                        ( ( IRequestRestrictionOperationIntRangeSearch )requestRestriction ).EndValue = secondValue;
                        ( ( IRequestRestrictionOperation )( IRequestRestrictionOperationIntRangeSearch )requestRestriction ).FieldName = SearchRequestField.Keywords[ SearchRequestField.StandardColumns.RemotePort ];
                    }
                }
                else
                {
                    // Every other type reads only Parameter1; Parameter2 is ignored here, and an
                    // empty Parameter1 leaves the result null.
                    if( !string.IsNullOrEmpty( this.Parameter1 ) )
                    {
                        requestRestriction = RequestRestrictionsProcessor.Create_IntSearch_RequestRestriction();
                        ( ( IRequestRestrictionOperationIntSearch )requestRestriction ).Value = int.Parse( this.Parameter1 );
                        ( ( IRequestRestrictionOperation )( IRequestRestrictionOperationIntSearch )requestRestriction ).FieldName = SearchRequestField.Keywords[ SearchRequestField.StandardColumns.RemotePort ];
                    }
                }

                // The null check keeps NOT from wrapping a restriction that was never built.
                if( requestRestriction != null )
                {
                    if( ( this.SelectedConditionType == ConditionType.NotEqual ) || ( this.SelectedConditionType == ConditionType.OutOfRange ) )
                    {
                        requestRestriction = RequestRestrictionsProcessor.MakeRestrictionByNOT( requestRestriction );
                    }
                }
            }
            catch( SystemException ex )
            {
                // int.Parse throws FormatException for text such as "abc" and OverflowException
                // for a value beyond Int32. Both are SystemExceptions, so the failure is logged
                // and the result reset to null instead of propagating.
                Log.MainLog.Warn( "Can't create remote port SearchRequest: ", ex );
                requestRestriction = null;
            }
        }
        #endregion
    }
}
