/*
 * Marker attributes for database item fields, classes and properties. They hold no logic; their
 * effect depends on whatever code reads them.
 */
using System;

using UnityEngine;


namespace Vellatix.Duels
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class DBItemMetaField : System.Attribute {

        /// <summary>
        /// Stays empty when the parameterless constructor is used.
        /// </summary>
        public string fieldName = string.Empty;

        public DBItemMetaField() {

        }

        public DBItemMetaField(string fieldName) {
            this.fieldName = fieldName;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class NotNullField : System.Attribute {

    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class SkipOnNullField : System.Attribute {

    }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class SkipOnFalse : System.Attribute {

	}

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DBItemMetaClass : System.Attribute {

    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class DBItemMetaProperty : System.Attribute {

        /// <summary>
        /// Stored as given, including null.
        /// </summary>
        public object defaultValue;
        public DBItemMetaProperty(object defaultValue) {
            this.defaultValue = defaultValue;
        }   
    }
}
