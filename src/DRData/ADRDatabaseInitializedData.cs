/*
 * Base for records loaded from the SQLite tables: each holds a long ID set at construction, must
 * implement InitializeFromDB, and may override the empty linking and post-initialization hooks.
 */
using System.Text;

namespace DRData
{
    #region Abstract Class

    public abstract class ADRDatabaseInitializedData : IDRDatabaseInitialized
    {
        /// <summary>
        /// One builder is shared by every subclass, and each query empties it before appending.
        /// </summary>
        public static StringBuilder CommandStatementBuilder = new StringBuilder();

        public ADRDatabaseInitializedData(long id)
        {
            ID = id;
        }

        #region Property

        public long ID { get; protected set; }

        #endregion


        #region IDRDatabaseInitialized implements

        public abstract void InitializeFromDB();

        public virtual void InitializeFromNonThreadSafe()
        { }

        public virtual void LinkDataReferences()
        { }

        public virtual void PostInitialization()
        { }

        #endregion


        #region Overrides

        public override string ToString()
        {
            return GetType().Name;
        }

        #endregion
    }

    #endregion
}
