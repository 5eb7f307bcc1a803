using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Dordevel
{
    /// <summary>
    /// Scene singleton: Instance looks the object up lazily, and duplicates destroy themselves in
    /// Awake.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        [NonSerialized]
        protected static T instance;

        [Header("Singleton settings")]
        [SerializeField]
        protected bool dontDestroyOnLoad;

        #region Properties

	    public static T Instance
	    {
	        get
	        {
	            // Instance required for the first time, we look for it
	            if ( instance == null )
	            {
	                // The search is a scene-wide lookup, done only while no instance is cached.
	                instance = (T)FindObjectOfType( typeof( T ) );
	 
	                if ( instance == null )
	                {
                        Debug.LogWarning( $"An instance of {typeof(T)} is needed in the scene, but there is none." );
	                }
	            }

	            return instance;
	        }
	    }
        #endregion

        /// <summary>
        /// Subclasses overriding Awake must call base.Awake so duplicates are removed.
        /// </summary>
        protected virtual void Awake()
	    {
		    // Check if instance already exists
		    if ( Instance != null && Instance != this )
		    {
                // If instance exists and it isn't this, delete gameObject.
                Destroy( gameObject );
		    }
		    else
		    {
                // Only the surviving instance is kept across scene loads.
                if( dontDestroyOnLoad )
                {
	                // Furthermore we make it DontDestroyOnLoad. This instance will be the one that 
	                // persists.
                    DontDestroyOnLoad( this );
                }
            }
        }
	}
}
