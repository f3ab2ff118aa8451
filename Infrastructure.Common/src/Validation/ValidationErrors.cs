/*
 * Keeps one error message per field name and exposes it through an indexer for binding. Setting a
 * field to a non-blank message adds or replaces it, a blank one removes it, and IsValid is true
 * only when no messages remain. Clear blanks every key through that same indexer, so each removal
 * raises the same notifications as a normal set.
 */
using System.Collections.Generic;
using Infrastructure.Common.Services;

namespace Infrastructure.Common.Validation
{
    public class ValidationErrors : BindableBase
    {
        private readonly Dictionary<string , string > validationErrors = new Dictionary<string, string>(); 

        public bool IsValid
        {
            get { return validationErrors.Count < 1 ; }
        }

        /// <summary>
        /// A null fieldName makes the dictionary's ContainsKey throw ArgumentNullException in both
        /// the getter and the setter.
        /// </summary>
        public string this[string fieldName]
        {
            get
            {
                // A field with no error reads as an empty string, never null, because only
                // non-blank messages are ever stored.
                return !validationErrors.ContainsKey ( fieldName ) ? string.Empty : validationErrors[fieldName]; 
            }
            set
            {
                if ( validationErrors.ContainsKey (fieldName) )
                {
                    if ( string.IsNullOrWhiteSpace ( value )  )
                    {
                        validationErrors.Remove( fieldName );
                    }
                    else
                    {
                        validationErrors[fieldName] = value ; 
                    }
                }
                else if ( !string.IsNullOrWhiteSpace ( value ) )
                {
                    validationErrors.Add ( fieldName, value );
                }
                // Both notifications are raised on every set, even when the dictionary did not
                // change.
                RaisePropertyChanged ( "Item" );
                RaisePropertyChanged("IsValid");
            }
        }

        public void Clear()
        {
            // The keys are copied into an array first because the indexer setter removes entries,
            // and removing from a Dictionary while enumerating its Keys throws
            // InvalidOperationException.
            var keys = new string[validationErrors.Count];
            validationErrors.Keys.CopyTo(keys, 0);
            foreach (string key in keys)
            {
                // Each key raises its own Item and IsValid notifications, so clearing three errors
                // raises six notifications.
                this[key] = string.Empty;
            }
        }
    }
}
