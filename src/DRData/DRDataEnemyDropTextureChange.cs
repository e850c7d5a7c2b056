/*
 * Describes how one enemy drop looks: a texture ID, whether a trail is shown and in which color,
 * and a scale. LoadFromDB reads enemy_drop_texture_changes and adds one object per row, keyed by
 * ID. LinkDataReferences then fetches the referenced DRDataDrop from the unit manager into
 * EnemyDropItem. TextureFullPath builds the texture path on first access and caches it. The
 * ID-less constructor gives an instance with ID -1.
 */
using UnityEngine;
using System.Text;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataEnemyDropTextureChange : ADRDatabaseInitializedData
	{

		#region enum
		/// <summary>
		/// ドロップテクスチャの色
		/// </summary>
		public enum ETrailColor
		{
			/// <summary>
			/// These values are the integers stored in trail_color, which the loader casts straight
			/// to this enum; an integer outside 0 to 7 still casts but names no member.
			/// </summary>
			Red         = 0,
			Green       = 1,
			Blue        = 2,
			Yellow      = 3,
			Purple      = 4,
			Orange      = 5,
			IndigoBlue  = 6,
			White       = 7
		}
		#endregion

		#region construct
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="id">Record ID</param>
		/// <param name="enemyDropItemID">敵ドロップID</param>
		/// <param name="textureID">テクスチャID</param>
		/// <param name="useTrail">トレイルを使うか</param>
		/// <param name="trailColor">トレイルの色</param>
		/// <param name="scale">ドロップアイテムの倍率</param>
		public DRDataEnemyDropTextureChange( long id,
		                                    long enemyDropItemID,
		                                    int textureID,
		                                    bool useTrail,
		                                    ETrailColor trailColor,
		                                    float scale ) : base( id )
		{
			_enemyDropItemID = enemyDropItemID;
			_textureID = textureID;
			this.UseTrail = useTrail;
			this.TrailColor = trailColor;
			this.Scale = scale;
		}

		/// <summary>
		/// スキル生成の際に、生成データを使いまわさないためのデータ生成関数です。
		/// ID は -1 になることに注意してください。
		/// </summary>
		/// <param name="enemyDropItemID">敵ドロップID</param>
		/// <param name="textureID">テクスチャID</param>
		/// <param name="useTrail">トレイルを使うか</param>
		/// <param name="trailColor">トレイルの色</param>
		/// <param name="scale">ドロップアイテムの倍率</param>
		public DRDataEnemyDropTextureChange( long enemyDropItemID,
		                                    int textureID,
		                                    bool useTrail,
		                                    ETrailColor trailColor,
		                                    float scale ) : base( -1 )
		{
			_enemyDropItemID = enemyDropItemID;
			_textureID = textureID;
			this.UseTrail = useTrail;
			this.TrailColor = trailColor;
			this.Scale = scale;
		}
		#endregion

		/// <summary>
		/// ドロップアイテム
		/// </summary>
		public DRDataDrop EnemyDropItem {
			get; private set;
		}

		/// <summary>
		/// テクスチャデータ名
		/// </summary>
		public StringBuilder TextureFullPath
		{
			get
			{
				// Built once and cached, and the same StringBuilder is returned on every read, so
				// anything a caller appends to it changes the path for every later reader.
				if( _textureFullPath == null ) {
					_textureFullPath = new StringBuilder();
					_textureFullPath.Append("texture/drop_item/tex_drop_item_");
					// Non-positive IDs fall back to texture 0001; others are zero-padded to four
					// digits. For example, 12 gives tex_drop_item_0012.bin, and 12345 keeps all
					// its digits.
					_textureFullPath.Append( _textureID <= 0 ? "0001" : _textureID.ToString( "D4" ) );
					_textureFullPath.Append(".bin");
				}
				return _textureFullPath;
			}
		}
		/// <summary>
		/// トレイルを使うか
		/// </summary>
		public bool UseTrail { get; protected set; }

		/// <summary>
		/// トレイルの色
		/// </summary>
		public ETrailColor TrailColor { get; protected set; }

		/// <summary>
		/// ドロップアイテムの倍率
		/// </summary>
		public float Scale;


		private long _enemyDropItemID;
		private int _textureID;
		private StringBuilder _textureFullPath = null;

		/// <summary>
		/// 初期化
		/// </summary>
		public override void InitializeFromDB ()
		{
		}

		/// <summary>
		/// リンクデータの構築
		/// </summary>
		public override void LinkDataReferences()
		{
			base.LinkDataReferences ();
			// Stores whatever GetDrop yields for the stored ID, so the drop table must be loaded
			// before this runs.
			EnemyDropItem = DRDataManager.Instance.UnitManager.GetDrop( _enemyDropItemID );
		}

		/// <summary>
		/// データベースからデータを読込みます
		/// </summary>
		/// <param name="dropDict">ドロップテクスチャデータディクショナリ</param>
		public static void LoadFromDB( ref DRDataDictionary<long, DRDataEnemyDropTextureChange> dropDict ) {
			
			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
			
			try {
				
				using( SqliteDataReader sqlReader = dbMgr.ExecuteQuery( "SELECT id , enemy_drop_item_id , texture_id , use_trail , trail_color, scale FROM enemy_drop_texture_changes " ) ) {
					
					// ドロップテクスチャの属性情報を読込みます
					if( sqlReader.HasRows ) {
						
						while( sqlReader.Read() ) {			
					
							int index = 0;							
							long id = sqlReader.GetInt64( index ); index++;
							long enemy_drop_item_id = sqlReader.GetInt64( index ); index++;
							int texture_id = sqlReader.GetInt32(index); index++;
							// use_trail and scale have no null check; their integers go through
							// DBIntegerToBool and DBIntegerToFloat.
							bool use_trail = DRUtility.Data.DBIntegerToBool( sqlReader.GetInt32( index ) ); index++;
							ETrailColor trail_color = ( ETrailColor )sqlReader.GetInt32( index ); index++;
							float scale = DRUtility.Data.DBIntegerToFloat( sqlReader.GetInt32( index ) ); index++;
							
							// drop テクスチャ生成
							DRDataEnemyDropTextureChange dropTexChangeData = new DRDataEnemyDropTextureChange(
							    id,
							    enemy_drop_item_id,
								texture_id,
							    use_trail,
							    trail_color,
							    scale
							    );
							
							// Any exception in the query or a row leaves the loop, and the catch
							// below discards it unlogged, keeping rows already added.
							dropDict.Add( dropTexChangeData.ID, dropTexChangeData );
						}
					}
					else
					{
					}
				}
				
			}
			catch( System.Exception )
			{
			}
		}
	}
}
