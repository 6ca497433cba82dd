/*
 * A list of validation items that also offers a shared instance created on first access. Each list
 * registers itself with the singleton registry under its type name when constructed. Cleanup drops
 * the shared instance, so the next Instance access builds a new one.
 */
using Norvimex.Environment;
using System.Collections.Generic;

namespace ConnectorValidation
{
    class ValidationItemList : List<ValidationItemBase>, ISingletonCleanup
    {
        internal ValidationItemList()
        {
            Configuration.SingletonRegistry.Register(this.GetType().Name, this);
        }

        public void Cleanup()
        {
            instance = null;
        }

        static ValidationItemList instance;
        internal static ValidationItemList Instance
        {
            get
            {
                if (instance != null)
                {
                    return instance;
                }

                return instance = new ValidationItemList();
            }
        }

        /// <summary>
        /// Lets callers add a rule's result directly, since ValidateElement may return null or an
        /// empty list.
        /// </summary>
        public void AddPotentialyNullOrEmptyRange(ValidationItemList additionalInvalidItems)
        {
            if (additionalInvalidItems == null ||
                additionalInvalidItems.Count == 0)
            {
                return;
            }

            this.AddRange(additionalInvalidItems);
        }
    }
}
