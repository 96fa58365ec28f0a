/*
 * Reflection helpers for cached assembly and type lookup, resolving types by name, and walking a
 * type's base chain to find fields, events, properties and methods. They also invoke methods by
 * name, deep-clone and deep-compare objects over their serializable fields, and turn static
 * methods into strings and back. The assembly list and type list are static caches filled lazily
 * on first use, and nothing here clears them. GetChildrenTypes and the last step of LoadType read
 * from that type cache. Cloning and equality share one recursion: strings, UnityEngine objects,
 * primitives and enums end the descent, lists are walked item by item, and other objects are
 * walked field by field, with a depth guard at 1000.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Object = UnityEngine.Object;

namespace Vellatix
{
    public static class ReflectionUtils
    {
        // singltons so as to avoid allocations when possible
        private static List< Type > _types = new List<Type>( 65536 );
        /// <summary>
        /// Filled on the first GetAssemblies call with the executing assembly only, so every cached
        /// type search is limited to what this list holds.
        /// </summary>
        private static List<Assembly> _assemblies = new List<Assembly>();
        /// <summary>
        /// Looked up by GetNamespaces before it scans an assembly's types.
        /// </summary>
        private static Dictionary< Assembly, string[] > _namespaces = new Dictionary< Assembly, string[] >();

        /// <summary>
        /// Returns the cached list itself rather than a copy. Adding to it changes which assemblies
        /// LoadType searches, but the type cache is built once from whatever the list holds at that
        /// moment.
        /// </summary>
        public static IList< Assembly > GetAssemblies()
        {
            if ( _assemblies.Count == 0 )
            {
                _assemblies.Add( Assembly.GetExecutingAssembly() );
            }

            return _assemblies;
        }

        public static IList< string > GetNamespaces( this Assembly assembly )
        {
            string[] namespaces;
            // On a miss, each type's Namespace goes into a set so repeats collapse. Types in the
            // global namespace contribute a single null entry.
            if ( !_namespaces.TryGetValue( assembly, out namespaces ) )
            {
                var types = assembly.GetTypes();
                var typesNamespace = new HashSet< string >( types.Select( t => t.Namespace ) );
                namespaces = typesNamespace.ToArray();
            }

            return namespaces;
        }

        /// <summary>
        /// Emptiness is the only check, so the list is built once from every type in the cached
        /// assemblies and then returned as is.
        /// </summary>
        public static IList< Type > GetAppTypes()
        {
            if ( _types.Count == 0 )
            {
                _types.AddRange( GetAssemblies().SelectMany( a => a.GetTypes() ) );
            }

            return _types;
        }

        /// <summary>
        /// Lazy filter over the cached types that returns only strict subclasses: the type itself
        /// and interface implementers are not included.
        /// </summary>
        public static IEnumerable< Type > GetChildrenTypes( this Type type )
        {
            return GetAppTypes().Where( t => t.IsSubclassOf( type ) );
        }

        /// <summary>
        /// Never throws; a name that resolves to nothing gives typeof(object).
        /// </summary>
        public static Type LoadTypeOrDefault( string name )
        {
            return LoadType( name, false ) ?? typeof ( object );
        }

        public static Type LoadType( string name, bool throwException )
        {
            var type = LoadType( name );
            if ( type == null )
            {
                if ( throwException )
                {
                    throw new ArgumentException( "Can't load type for " + name );
                }
            }

            return type;
        }

        /// <summary>
        /// Resolves in three steps: Type.GetType on the name as given (assembly-qualified names
        /// work here), then each cached assembly by full name, then a match on the short Name
        /// across all cached types. The last step returns null when zero or several types share
        /// that short name, so an ambiguous short name resolves to nothing rather than to an
        /// arbitrary match.
        /// </summary>
        public static Type LoadType( string name )
        {
            if ( string.IsNullOrEmpty( name ) )
            {
                return null;
            }

            var type = Type.GetType( name );
            if ( type != null )
            {
                return type;
            }

            foreach ( var assembly in GetAssemblies() )
            {
                type = assembly.GetType( name );
                if ( type != null )
                {
                    return type;
                }
            }

            var types = GetAppTypes().Where( t => t.Name == name ).ToArray();
            if ( types.Length != 1 )
            {
                return null;
            }

            return types[ 0 ];
        }

        /// <summary>
        /// For type A.B in assembly Lib this gives "A.B,Lib", a form Type.GetType accepts, so
        /// DeserializeType can read it back.
        /// </summary>
        public static string SerializeTypeName( this Type type )
        {
            return string.Format( "{0},{1}", type.FullName, type.Assembly.GetName().Name );
        }

        public static Type DeserializeType( this string typeName )
        {
            return LoadType( typeName );
        }

        public static IEnumerable< Type > GetTypesHierarchy( this Type type )
        {
            return GetTypesHierarchy( type, null );
        }

        /// <summary>
        /// Yields the type itself first, even when it equals root, then each base type up to but
        /// not including root. For class C deriving from B, root typeof(object) yields C then B,
        /// while a null root also yields System.Object at the end.
        /// </summary>
        public static IEnumerable< Type > GetTypesHierarchy( this Type type, Type root )
        {
            yield return type;

            type = type.BaseType;
            while ( type != null && type != root )
            {
                yield return type;

                type = type.BaseType;
            }
        }

        /// <summary>
        /// Walks the whole base chain and yields each interface once, in first-seen order.
        /// GetInterfaces already reports inherited interfaces, so the set is what suppresses the
        /// repeats found at each base level.
        /// </summary>
        public static IEnumerable< Type > GetAllInterfaces( this Type type )
        {
            var list = new HashSet< Type >();

            foreach ( var subType in type.GetTypesHierarchy() )
            {
                foreach ( var interfaceType in subType.GetInterfaces() )
                {
                    if ( list.Add( interfaceType ) )
                    {
                        yield return interfaceType;
                    }
                }
            }
        }

        /// <summary>
        /// Public instance fields come from one call that already covers inherited public ones.
        /// Non-public fields are then gathered level by level up to object, because private fields
        /// of a base class are only reported by their declaring type. An inherited protected field
        /// is reported both at the derived level and at the base level.
        /// </summary>
        public static IEnumerable< FieldInfo > GetInstanceFields( this Type type )
        {
            var publicFields = type.GetFields( BindingFlags.Public | BindingFlags.Instance );
            foreach ( var field in publicFields )
            {
                yield return field;
            }

            foreach ( var t in type.GetTypesHierarchy( typeof ( object ) ) )
            {
                var privateFields = t.GetFields( BindingFlags.Instance | BindingFlags.NonPublic );
                foreach ( var field in privateFields )
                {
                    yield return field;
                }
            }
        }

        /// <summary>
        /// Uses GetField's default binding, so only public fields match, static ones included; the
        /// first level up the chain that exposes the name wins.
        /// </summary>
        public static FieldInfo FindFieldInfo( this Type type, string fieldName )
        {
            foreach ( var t in type.GetTypesHierarchy( typeof ( object ) ) )
            {
                var fieldInfo = t.GetField( fieldName );
                if ( fieldInfo != null )
                {
                    return fieldInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike FindFieldInfo, this matches non-public instance fields as well, checking each
        /// level so that private fields declared on base classes are found. Static fields are
        /// excluded.
        /// </summary>
        public static FieldInfo GetFieldInfo( this object obj, string fieldName )
        {
            foreach ( var t in obj.GetType().GetTypesHierarchy( typeof ( object ) ) )
            {
                var fieldInfo = t.GetField( fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance );
                if ( fieldInfo != null )
                {
                    return fieldInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// Gives null both when no such field exists and when the field holds null.
        /// </summary>
        public static object GetFieldValue( this object obj, string name )
        {
            var info = obj.GetFieldInfo( name );
            return info == null ? null : info.GetValue( obj );
        }

        /// <summary>
        /// Returns false only when no field of that name exists; a value of the wrong type makes
        /// SetValue throw instead.
        /// </summary>
        public static bool SetFieldValue( this object obj, string name, object value )
        {
            var info = obj.GetFieldInfo( name );
            if ( info != null )
            {
                info.SetValue( obj, value );
                return true;
            }

            return false;
        }

        public static T CloneSerializable< T >( T source )
        {
            return ( T )CloneField( source, 0 );
        }

        /// <summary>
        /// Depth grows by one for each nested element or field, so a cycle, such as an object whose
        /// field refers back to itself, throws at level 1001 instead of recursing without end.
        /// </summary>
        private static object CloneField( object original, int depth )
        {
            if ( depth > 1000 )
            {
                throw new StackOverflowException();
            }

            if ( original == null )
            {
                return null;
            }

            var type = original.GetType();

            // These values are returned as they are rather than cloned, so a cloned UnityEngine
            // object reference still points at the same object.
            if ( original is string ||
                 original is Object ||
                 type.IsPrimitive ||
                 type.IsEnum )
            {
                return original;
            }

            // Arrays are rebuilt with the same element type and length, and each slot is cloned.
            if ( type.IsArray )
            {
                var source = ( IList )original;
                var clone = ( IList )Array.CreateInstance( type.GetElementType(), source.Count );
                for ( int i = 0; i < clone.Count; i++ )
                {
                    clone[ i ] = CloneField( source[ i ], depth + 1 );
                }

                return clone;
            }

            // Any other IList, such as List<int>, is created through its parameterless constructor
            // and refilled item by item in the original order.
            if ( type.CanConvert( typeof ( IList ) ) )
            {
                var clone = ( IList )Activator.CreateInstance( type );
                foreach ( var item in ( IList )original )
                {
                    clone.Add( CloneField( item, depth + 1 ) );
                }

                return clone;
            }

            // Other types are created through Activator, and only the fields chosen by
            // GetSerializableFields are copied; every other field keeps the value its constructor
            // set.
            var obj = Activator.CreateInstance( type );
            foreach ( var field in GetSerializableFields( type ) )
            {
                field.SetValue( obj, CloneField( field.GetValue( original ), depth + 1 ) );
            }

            return obj;
        }

        /// <summary>
        /// A field counts when it is public and not marked NonSerialized, or when it carries
        /// SerializeField regardless of access. Because &amp;&amp; binds tighter than ||,
        /// SerializeField includes a field even if NonSerialized is also present.
        /// </summary>
        public static IEnumerable< FieldInfo > GetSerializableFields( Type type )
        {
            return type.GetInstanceFields().Where( f => f.IsPublic && !f.IsAttributeDefined< NonSerializedAttribute >() ||
                                                        f.IsAttributeDefined< UnityEngine.SerializeField >() );
        }

        public static bool IsSerializableEquals< T >( T first, T second )
        {
            return FieldEquals( first, second, 0 );
        }

        /// <summary>
        /// Tries reference identity, then nulls, then Equals, and compares structurally only after
        /// Equals fails. At that point leaf types count as unequal, lists must match in count and
        /// item by item, and other objects must match field by field. The type is taken from first
        /// alone.
        /// </summary>
        private static bool FieldEquals( object first, object second, int depth )
        {
            if ( depth > 1000 )
            {
                throw new StackOverflowException();
            }

            if ( first == second )
                return true;

            if ( first == null || second == null )
                return false;

            if ( first.Equals( second ) )
            {
                return true;
            }

            var type = first.GetType();
            if ( type == typeof ( string ) ||
                 type.CanConvert( typeof ( Object ) ) ||
                 type.IsPrimitive ||
                 type.IsEnum )
            {
                return false;
            }

            if ( type.CanConvert( typeof ( IList ) ) )
            {
                var firstList = first as IList;
                var secondList = second as IList;
                if ( firstList.Count != secondList.Count )
                    return false;

                for ( var i = 0; i < firstList.Count; i++ )
                {
                    if ( !FieldEquals( firstList[ i ], secondList[ i ], depth + 1 ) )
                        return false;
                }

                return true;
            }

            foreach ( var field in GetSerializableFields( type ) )
            {
                if ( !FieldEquals( field.GetValue( first ), field.GetValue( second ), depth + 1 ) )
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The handler delegate type's Invoke method carries the event's parameter list and return
        /// type.
        /// </summary>
        public static MethodInfo GetEventMethodInfo( this EventInfo eventInfo )
        {
            return eventInfo.EventHandlerType.GetMethod( "Invoke" );
        }

        /// <summary>
        /// Each level uses the default public lookup, so this returns the first type up the chain
        /// that exposes a public event with this name.
        /// </summary>
        public static EventInfo FindEventInfo( this Type type, string name )
        {
            foreach ( var subType in type.GetTypesHierarchy( typeof ( object ) ) )
            {
                var eventInfo = subType.GetEvent( name );
                if ( eventInfo != null )
                {
                    return eventInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// Same walk as FindEventInfo, applied to public properties.
        /// </summary>
        public static PropertyInfo FindPropertyInfo( this Type type, string name )
        {
            foreach ( var subType in type.GetTypesHierarchy( typeof ( object ) ) )
            {
                var propertyInfo = subType.GetProperty( name );
                if ( propertyInfo != null )
                {
                    return propertyInfo;
                }
            }

            return null;
        }

        public static bool IsAttributeDefined< T >( this MemberInfo memberInfo ) where T : Attribute
        {
            return Attribute.IsDefined( memberInfo, typeof ( T ) );
        }

        /// <summary>
        /// Returns null when the attribute is absent; Attribute.GetCustomAttribute throws
        /// AmbiguousMatchException if several instances are applied.
        /// </summary>
        public static T GetAttribute< T >( this MemberInfo memberInfo ) where T : Attribute
        {
            return ( T )Attribute.GetCustomAttribute( memberInfo, typeof ( T ) );
        }

        public static IEnumerable< T > GetAttributes< T >( this MemberInfo memberInfo, bool inherit = true ) where T : Attribute
        {
            return memberInfo.GetCustomAttributes( typeof ( T ), inherit ).Cast< T >();
        }

        /// <summary>
        /// Gives defaultValue when the attribute is absent, otherwise the result of getValue
        /// applied to the attribute.
        /// </summary>
        public static TValue GetAttributeValue< TAttribute, TValue >( this MemberInfo memberInfo,
                                                                      Func< TAttribute, TValue > getValue,
                                                                      TValue defaultValue = default ( TValue ) ) where TAttribute : Attribute
        {
            var attribute = ( TAttribute )Attribute.GetCustomAttribute( memberInfo, typeof ( TAttribute ) );
            if ( attribute == null )
            {
                return defaultValue;
            }

            return getValue.Invoke( attribute );
        }

        /// <summary>
        /// Reads as "source can be assigned to target": CanConvert(typeof(List&lt;int&gt;),
        /// typeof(IList)) is true and the reverse is false.
        /// </summary>
        public static bool CanConvert( this Type source, Type target )
        {
            return target.IsAssignableFrom( source );
        }

        /// <summary>
        /// Public lookup by name alone at each level; an overloaded name makes GetMethod throw
        /// AmbiguousMatchException rather than return null.
        /// </summary>
        public static MethodInfo FindMethodInfo( this Type type, string name )
        {
            foreach ( var subType in type.GetTypesHierarchy( typeof ( object ) ) )
            {
                var methodInfo = subType.GetMethod( name );
                if ( methodInfo != null )
                {
                    return methodInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// The double cast lets an unconstrained T stand for any delegate type. With
        /// throwOnBindFailure false, a failed bind gives null.
        /// </summary>
        public static T CreateDelegate< T >( this MethodInfo method, object target, bool throwOnBindFailure )
        {
            return ( T )( object )Delegate.CreateDelegate( typeof ( T ), target, method, throwOnBindFailure );
        }

        /// <summary>
        /// With includePrivate, the lookup is by name alone across public and non-public instance
        /// methods. Without it, only a public method taking no parameters matches. Returns false
        /// only when nothing is found; exceptions thrown by the invoked method propagate wrapped in
        /// TargetInvocationException.
        /// </summary>
        public static bool TryInvoke( this object source, string methodName, bool includePrivate = false )
        {
            if ( source == null || string.IsNullOrEmpty( methodName ) )
            {
                return false;
            }

            var type = source.GetType();
            var methodInfo = includePrivate
                                 ? type.GetMethod( methodName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic )
                                 : type.GetMethod( methodName, Type.EmptyTypes );
            if ( methodInfo == null )
            {
                return false;
            }

            methodInfo.Invoke( source, new object[ 0 ] );
            return true;
        }

        /// <summary>
        /// The parameter type is matched against the argument's runtime type, which is why a null
        /// argument returns false before any lookup.
        /// </summary>
        public static bool TryInvoke( this object source, string methodName, object arg )
        {
            if ( source == null || arg == null || string.IsNullOrEmpty( methodName ) )
            {
                return false;
            }

            var type = source.GetType();
            var argType = arg.GetType();

            var methodInfo = type.GetMethod( methodName, new[] { argType } );
            if ( methodInfo == null )
            {
                return false;
            }

            methodInfo.Invoke( source, new[] { arg } );
            return true;
        }

        /// <summary>
        /// Parameter types come from each argument's runtime type, so any null argument returns
        /// false, and an empty array looks up a parameterless method. A call with exactly one
        /// argument binds to the single-object overload above instead of this one.
        /// </summary>
        public static bool TryInvoke( this object source, string methodName, params object[] args )
        {
            if ( source == null || args.Contains( null ) || string.IsNullOrEmpty( methodName ) )
            {
                return false;
            }

            var type = source.GetType();
            var methodInfo = type.GetMethod( methodName, args.Select( a => a.GetType() ).ToArray() );
            if ( methodInfo == null )
            {
                return false;
            }

            methodInfo.Invoke( source, args );
            return true;
        }

        /// <summary>
        /// Method Run declared on type A.B gives "A.B@Run". Null or instance methods give an empty
        /// string, which DeserializeStaticMethod rejects.
        /// </summary>
        public static string SerializeStaticMethod( this MethodInfo method )
        {
            if ( method == null )
            {
                return string.Empty;
            }

            if ( !method.IsStatic )
            {
                return string.Empty;
            }

            // type.AssemblyQualifiedName can contains comma not acceptable by xml serializer
            return string.Concat( method.DeclaringType.FullName, '@', method.Name );
        }

        /// <summary>
        /// Expects exactly one '@', so "A.B@Run@X" fails. The type part is a bare full name for
        /// Type.GetType, which finds it only in the calling assembly or the core library. Lookup is
        /// by method name alone, so overloads throw rather than return false, as does
        /// CreateDelegate when the signature does not fit T.
        /// </summary>
        public static bool DeserializeStaticMethod< T >( string str, out T methodDelegate ) where T : class
        {
            methodDelegate = null;
            if ( !typeof ( Delegate ).IsAssignableFrom( typeof ( T ) ) )
            {
                return false;
            }

            if ( string.IsNullOrEmpty( str ) )
            {
                return false;
            }

            var splitStr = str.Split( '@' );
            if ( splitStr.Length != 2 )
            {
                return false;
            }

            var type = Type.GetType( splitStr[ 0 ] );
            if ( type == null )
            {
                return false;
            }

            var methodName = splitStr[ 1 ];
            var methodInfo = type.GetMethod( methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
            if ( methodInfo == null )
            {
                return false;
            }

            methodDelegate = ( T )( object )Delegate.CreateDelegate( typeof ( T ), methodInfo );
            return true;
        }
    }
}
