/*
 * Loads one shot's settings from the shots table and exposes them as read-only properties. Nested
 * helper types hold acceleration, ellipse path, avatar display, wall reflection and self-harm
 * damage. The static LoadFromDB overloads read each row's kind, and CreateInstance picks a
 * subclass for it. That subclass's constructor runs the virtual InitializeFromDB, which reads the
 * common columns in a fixed order and then decodes three JSON columns and the shared params JSON
 * into the helper objects. LinkDataReferences must run after that, since it turns the stored
 * resistance set id into the ResistanceValues list, while DataReflection.Move and
 * DataSelfHarm.Damage compute reflected positions and self-harm damage.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using Mono.Data.Sqlite;
using MiniJSON;
using UnityEngine;

namespace DRData
{
	#region DRDataShot
	/// <summary>ショットデータを参照するクラス。</summary>
	public abstract class DRDataShot : ADRDatabaseInitializedData
	{
		#region DataAcceleration - ショットの加速情報であるクラス
		/// <summary>ショットの加速情報であるクラス。</summary>
		public class DataAcceleration
		{
			/// <summary>現在加速度。</summary>
			public float Acceleration
			{
				get;
				private set;
			}

			/// <summary>加速度の変化量。</summary>
			public float DeltaAcceleration
			{
				get;
				private set;
			}

			/// <summary>現在の速度の上限値。</summary>
			public float MaxSpeed
			{
				get;
				private set;
			}

			/// <summary>現在の速度の下限値。</summary>
			public float MinSpeed
			{
				get;
				private set;
			}

			/// <summary>速度の上限値デフォルト値。</summary>
			private const float DefaultMaxSpeed = 1000000f;

			/// <summary>速度の下限値デフォルト値。</summary>
			private const float DefaultMinSpeed = -1000000f;

			/// <summary>加速度の上限値。</summary>
			public const float MaxAcceleration = 1000000f;

			/// <summary>加速度の下限値。</summary>
			public const float MinAcceleration = -1000000f;

			/// <summary>インスタンスを生成する。</summary>
			public DataAcceleration()
			{
				// The parameterless form is used when a shot has no acceleration data: zero
				// acceleration and speed bounds of -1000000 and 1000000.
				Acceleration	= 0f;
				DeltaAcceleration	= 0f;
				MinSpeed= DefaultMinSpeed;
				MaxSpeed = DefaultMaxSpeed;
			}

			/// <summary>インスタンスを生成する。</summary>
			/// <param name="acceleration">加速度。</param>
			/// <param name="deltaAcceleration">加速度の変化量。</param>
			/// <param name="minSpeed">速度の下限値。</param>
			/// <param name="maxSpeed">速度の上限値。</param>
			public DataAcceleration(float acceleration, float deltaAcceleration, float minSpeed, float maxSpeed)
			{
				// Values are stored as given; SetAcceleration passes them already divided by 1000.
				Acceleration = acceleration;
				DeltaAcceleration = deltaAcceleration;
				MinSpeed = minSpeed;
				MaxSpeed = maxSpeed;
			}
		}
		#endregion
		#region EllipseShot - 楕円弾を示すクラス
		/// <summary>楕円弾を示すクラス。</summary>
		public class EllipseShot
		{
			/// <summary>楕円の中心座標。</summary>
			public Vector3 Center
			{
				get;
				private set;
			}

			/// <summary>発射の向き。ゲームが定義する向きとするとき、真。</summary>
			public bool DirectionOfBullet
			{
				get;
				private set;
			}

			/// <summary>絶対位置で生成するとき、真。</summary>
			public bool IsAbsoluteCenter
			{
				get;
				private set;
			}

			/// <summary>時計回りにショットを打ち出すとき、真。</summary>
			public bool IsClockwise
			{
				get;
				private set;
			}

			/// <summary>楕円に向けて放射状に発射するとき、真。</summary>
			public bool IsRadial
			{
				get;
				private set;
			}

			/// <summary>楕円に追随する速度の秒速。</summary>
			public float FollowSpeed
			{
				get;
				private set;
			}

			/// <summary>楕円のなす角の大きさを数値計算で回っていく為の1フレーム毎の角度のズレ。</summary>
			public float Speed
			{
				get;
				private set;
			}

			/// <summary>楕円のなす角の最初の値。</summary>
			public float StartAngle
			{
				get;
				private set;
			}

			/// <summary>楕円のX軸の長さ。</summary>
			public float XAxisLength
			{
				get;
				private set;
			}

			/// <summary>楕円のY軸の長さ。※Zだが、楕円で計算する為にYにあてはめる。</summary>
			public float YAxisLength
			{
				get;
				private set;
			}

			/// <summary>インスタンスを生成する。</summary>
			/// <param name="centerX">楕円の中心座標のx値。</param>
			/// <param name="centerY">楕円の中心座標のy値。※Zだが、楕円で計算する為にYにあてはめる。</param>
			/// <param name="absolute">絶対位置で生成する場合、真。</param>
			/// <param name="xAxisLength">楕円のX軸の長さ。</param>
			/// <param name="yAxisLength">楕円のY軸の長さ。</param>
			/// <param name="startAngle">楕円のなす角の最初の値。</param>
			/// <param name="speed">楕円のなす角の大きさを数値計算で回っていく為の1フレーム毎の角度のズレ。</param>
			/// <param name="isClockwise">楕円に時計回りで発射するなら、真。</param>
			/// <param name="directionOfBullet">発射の向き。ゲームが定義する向きとする場合、真。</param>
			/// <param name="followSpeed">楕円に追随する速度の秒速。</param>
			/// <param name="isRadial">楕円に向けて放射状に発射する場合、真。</param>
			public EllipseShot(float centerX, float centerY, bool absolute, float xAxisLength, float yAxisLength, float startAngle, float speed, bool isClockwise, bool directionOfBullet, float followSpeed, bool isRadial)
			{
				// The second coordinate of the ellipse goes into Z with Y held at 0, so the
				// ellipse lies on the XZ plane.
				Center = new Vector3(centerX, 0f, centerY);
				IsAbsoluteCenter = absolute;
				// Speed and StartAngle arrive in degrees and are kept in radians: for example
				// speed 90 becomes 90 / 180 * π ≈ 1.5708.
				Speed = (speed / 180f) * Mathf.PI;
				StartAngle = (startAngle / 180f) * Mathf.PI;
				XAxisLength = xAxisLength;
				YAxisLength = yAxisLength;
				IsClockwise = isClockwise;
				DirectionOfBullet = directionOfBullet;
				FollowSpeed = followSpeed;
				IsRadial = isRadial;
			}
		}
		#endregion
		#region ショットのキャラクター表示に関しての情報を扱うクラス
		/// <summary>ショットのキャラクター表示に関しての情報を扱うクラス。</summary>
		public class DataAvatar
		{
			/// <summary>デフォルトからの、ショットのキャラクターのscale値の倍率。</summary>
			public float Scale
			{
				get;
				private set;
			}

			/// <summary>コピー元となるユニットのID。0か値が無い場合は、コピーを行わない。コピーを行わない代わりに、shotテーブルのchara_idに設定されているIDを用いる。</summary>
			public long BaseUnitId
			{
				get;
				private set;
			}

			/// <summary>インスタンスを生成する。</summary>
			public DataAvatar(float scale, long baseUnitId = 0)
			{
				Scale = scale;
				BaseUnitId = baseUnitId;
			}
		}
		#endregion
		#region 弾の反射情報を扱うクラス
		/// <summary>弾の反射情報を扱うクラス。</summary>
		public class DataReflection
		{
			/// <summary>反射角</summary>
			private float? ReflectionAngle;
			/// <summary>左壁</summary>
			private float? Left;
			/// <summary>右壁</summary>
			private float? Right;
			/// <summary>上壁</summary>
			private float? Upper;
			/// <summary>下壁</summary>
			private float? Lower;

			/// <summary>
			/// Each wall is optional and a null wall is never tested in Move; a null
			/// reflectionAngle makes a reflection a plain mirror on the crossed axis.
			/// </summary>
			public DataReflection(float? reflectionAngle, float? left, float? right, float? upper, float? lower)
			{
				ReflectionAngle = reflectionAngle;
				Left = left;
				Right = right;
				Upper = upper;
				Lower = lower;
			}

			/// <summary>ショットが前進して、各壁に到達しているかを判定して、反射情報を加味した座標を返す。</summary>
			public Vector3 Move(Transform transform, float deltaDistance)
			{
				// A zero step gives no earlier position to compare against, so the current
				// position is returned unchanged.
				if (deltaDistance == 0.0f)
				{
					return transform.localPosition;
				}

				// Treats the transform as already moved by deltaDistance along forward and backs
				// up to find where this step began.
				var oldPosition = transform.localPosition - transform.forward * deltaDistance;

				// A wall counts as hit when the step starts on the inner side and ends on or past
				// it: for Left, old x ≥ Left and current x ≤ Left. Walls are checked in the order
				// Left, Right, Upper, Lower, and only the first one hit is handled in a call.
				if ((null != Left) && (Left.Value <= oldPosition.x) && (null != Left) && (transform.localPosition.x <= Left.Value))
				{
					return ReflectAtX(transform, deltaDistance, oldPosition, Left.Value);
				}
				if ((null != Right) && (oldPosition.x <= Right.Value) && (null != Right) && (Right.Value <= transform.localPosition.x))
				{
					return ReflectAtX(transform, deltaDistance, oldPosition, Right.Value);
				}
				// Upper and Lower bound Z: Upper is hit going up (old z ≤ Upper ≤ current z),
				// Lower going down.
				if ((null != Upper) && (oldPosition.z <= Upper.Value) && (null != Upper) && (Upper.Value <= transform.localPosition.z))
				{
					return ReflectAtZ(transform, deltaDistance, oldPosition, Upper.Value);
				}
				if ((null != Lower) && (Lower <= oldPosition.z) && (null != Lower) && (transform.localPosition.z <= Lower.Value))
				{
					return ReflectAtZ(transform, deltaDistance, oldPosition, Lower.Value);
				}

				// No wall was crossed, so the movement stands as it is.
				return transform.localPosition;
			}

			/// <summary>X軸の壁で反射した際の座標を返す。</summary>
			private Vector3 ReflectAtX(Transform transform, float deltaDistance, Vector3 oldPosition, float axis)
			{
				// Length of the step along X; zero means the step ran parallel to the wall, so no
				// reflection is computed.
				var distance				= Mathf.Abs(transform.localPosition.x - oldPosition.x);
				if (distance == 0.0f)
				{
					return transform.localPosition;
				}

				// Scales deltaDistance by the share of that X travel lying between the wall and
				// the current position, and keeps the rest of the step as resultDeltaDistance.
				var deltaDistanceToWall		= (Mathf.Abs(transform.localPosition.x - axis) / distance) * deltaDistance;
				var resultDeltaDistance		= deltaDistance - deltaDistanceToWall;
				oldPosition = transform.localPosition + transform.forward * deltaDistanceToWall;

				if (ReflectionAngle != null)
				{
					// With an angle set, the new direction is the Z axis (forward or back by the
					// sign of forward.z) turned about Y by ReflectionAngle degrees, with the sign
					// flipped when forward.x and forward.z have the same sign.
					var deltaAngle = ReflectionAngle.Value;
					var norm = (0.0f < transform.forward.z) ? Vector3.forward : Vector3.back;
					if ((0 < transform.forward.x && 0 < transform.forward.z) ||
						(transform.forward.x < 0 && transform.forward.z < 0))
					{
						deltaAngle *= -1;
					}
					// Assigning transform.forward rotates the Transform itself, so a reflection
					// changes the shot's heading for later movement as well as the returned
					// position.
					transform.forward = Quaternion.AngleAxis(deltaAngle, Vector3.up) * norm;
					transform.forward.Normalize();
				}
				else
				{
					// Without an angle, the X component is negated, mirroring the direction across
					// the wall.
					transform.forward = new Vector3(-1.0f * transform.forward.x, transform.forward.y, transform.forward.z);
				}
				// The remaining distance is travelled along the new direction.
				return oldPosition + transform.forward * resultDeltaDistance;
			}

			/// <summary>Z軸の壁での反射後の座標を返す。※軸がZだが、YでY軸の様に扱い値を持つ。Zで扱うと速度等に数値で影響が出てしまう。</summary>
			private Vector3 ReflectAtZ(Transform transform, float deltaDistance, Vector3 oldPosition, float axis)
			{
				// Same steps as ReflectAtX on the Z axis: the base direction is right or left by
				// the sign of forward.x, and the sign flips when forward.x and forward.z differ in
				// sign.
				var distance				= Mathf.Abs(transform.localPosition.z - oldPosition.z);
				if (distance == 0.0f)
				{
					return transform.localPosition;
				}

				var deltaDistanceToWall		= (Mathf.Abs(transform.localPosition.z - axis) / distance) * deltaDistance;
				var resultDeltaDistance		= deltaDistance - deltaDistanceToWall;
				oldPosition = transform.localPosition + transform.forward * deltaDistanceToWall;

				if (ReflectionAngle != null)
				{
					var deltaAngle = ReflectionAngle.Value;
					var norm = (0.0f < transform.forward.x ? Vector3.right : Vector3.left);
					if ((0 < transform.forward.x && transform.forward.z < 0) ||
						(transform.forward.x < 0 && 0 < transform.forward.z))
					{
						deltaAngle *= -1;
					}
					transform.forward = Quaternion.AngleAxis(deltaAngle, Vector3.up) * norm;
					transform.forward.Normalize();
				}
				else
				{
					// Without an angle, the Z component is negated.
					transform.forward = new Vector3(transform.forward.x, transform.forward.y, -1.0f * transform.forward.z);
				}
				return oldPosition + transform.forward * resultDeltaDistance;
			}
		}
		#endregion
		#region ショットの自傷ダメージ情報を制御するクラス
		/// <summary>ショットの自傷ダメージ情報を制御するクラス。</summary>
		public class DataSelfHarm
		{
			private float FixedDamage
			{
				get;
				set;
			}

			private float RatioDamage
			{
				get;
				set;
			}

			public DataSelfHarm(float fixedDamage, float ratioDamage)
			{
				FixedDamage = fixedDamage;
				RatioDamage = ratioDamage;
			}

			/// <summary>固定値 + 対象HP * 割合。小数点は切り捨てる。</summary>
			public int Damage(int hp)
			{
				// Fractions are truncated toward zero by the int cast: hp 333 with ratio 0.1 and
				// fixed 5 gives 33.3 + 5 = 38.3, returned as 38.
				return (int)(hp * RatioDamage + FixedDamage);
			}
		}
		#endregion

		/// <summary>
		/// Nullable: a NULL resistance_set_id leaves it without a value, and LinkDataReferences
		/// then links no resistances.
		/// </summary>
		private long?						resistanceSetID;
		/// <summary>
		/// Owned here and refilled in place by LinkDataReferences; ResistanceValues hands out this
		/// same list.
		/// </summary>
		private List<DRDataEnemyResistanceValues>	_resistanceValues	= new List<DRDataEnemyResistanceValues>();

		/// <summary>弾種類の演出の種別。</summary>
		public EShotNormalEffect Effect
		{
			get;
			protected set;
		}

		/// <summary>弾の見た目の大きさの変化。</summary>
		public float EffectScale
		{
			get;
			protected set;
		}

		/// <summary>弾の当たり判定の順序。※小さい順にされる。</summary>
		public float CollisionOffset
		{
			get;
			protected set;
		}

		/// <summary>弾種類。</summary>
		public EShotType Type
		{
			get;
			protected set;
		}

		/// <summary>属性。</summary>
		public EElement Element
		{
			get;
			protected set;
		}

		/// <summary>弾が持つダメージ量。</summary>
		public float Damage
		{
			get;
			protected set;
		}

		/// <summary>最低保証ダメージ。</summary>
		public int MinimumDamage
		{
			get;
			protected set;
		}

		/// <summary>弾の進む速さ。</summary>
		public float Speed
		{
			get;
			protected set;
		}

		/// <summary>弾の存続時間。</summary>
		public float Duration
		{
			get;
			protected set;
		}

		/// <summary>対象との当たり判定に使う、半径。</summary>
		public float CollisionRadius
		{
			get;
			protected set;
		}

		/// <summary>死亡演出。</summary>
		public EDeathAnimation DeathAnimation
		{
			get;
			protected set;
		}

		/// <summary>敵の攻撃力増減効果耐性の種類。</summary>
		public int DamageResistanceKind
		{
			get;
			protected set;
		}

		/// <summary>再生するヒットダメージエフェクトの属性種別カテゴリ。</summary>
		public EDamageElementType HitDamageEffectType
		{
			get;
			protected set;
		}

		/// <summary>連結中のショットの数に応じた、ダメージ上昇率。</summary>
		public float DamageLevelRatio
		{
			get;
			protected set;
		}

		/// <summary>this.resistanceSetIDの値を用いて、取得した敵の耐性テーブル情報リスト。</summary>
		public List<DRDataEnemyResistanceValues> ResistanceValues
		{
			get
			{
				return _resistanceValues;
			}
		}

		/// <summary>バリアーへのダメージ比率。等倍未満で威力を下げる。</summary>
		public float BarrierDamageRatio
		{
			get;
			protected set;
		}

		/// <summary>バリアーへのダメージ比率が指定されたか?</summary>
		public bool IsEnabledBarrierDamageRatio
		{
			get
			{
				// Only ratios of at least 1.0001 count as set, so 1.0 and anything below report
				// false: 1.5 gives true, 0.8 gives false.
				return (BarrierDamageRatio >= 1.0001f) ? true: false;
			}
			private set
			{
				
			}
		}

		/// <summary>破壊可能弾へのダメージ比率。等倍未満で威力を下げる。</summary>
		public float BreakableShotDamageRatio
		{
			get;
			protected set;
		}

		/// <summary>破壊可能弾へのダメージ比率が指定されたか?</summary>
		public bool IsEnabledBreakableShotDamageRatio
		{
			get
			{
				// Same threshold as the barrier ratio: 1.0001 or more.
				return (BreakableShotDamageRatio >= 1.0001f) ? true : false;
			}
			private set
			{
				
			}
		}

		/// <summary>ショットの加速情報を取得する。</summary>
		public DataAcceleration Acceleration
		{
			get;
			private set;
		}

		/// <summary>楕円弾の情報を取得する。nullならば楕円弾ではない。</summary>
		public EllipseShot Ellipse
		{
			get;
			private set;
		}

		/// <summary>楕円弾の制御か?</summary>
		public bool IsEllipseShot
		{
			get;
			private set;
		}

		/// <summary>追尾弾制御か?</summary>
		public bool IsHoming
		{
			get;
			private set;
		}

		/// <summary>キャラクター表示設定の情報を取得する。</summary>
		public DataAvatar Avatar
		{
			get;
			private set;
		}

		/// <summary>拘束弾となる、機動力低下状態の継続時間を取得する。0.0f = 0秒で、機能が無効である。</summary>
		public float BindTime
		{
			get;
			private set;
		}

		/// <summary>拘束弾に指定されたか? ※拘束弾の機能が有効か? ※時間による拘束弾である。</summary>
		public bool IsBindShot
		{
			get;
			private set;
		}

		/// <summary>追尾の許容時間を取得する。0.0f = 無限で、追尾する。</summary>
		public float HomingTime
		{
			get;
			private set;
		}

		/// <summary>弾の反射情報を取得する。</summary>
		public DataReflection Reflection
		{
			get;
			private set;
		}

		/// <summary>反射弾の制御か?</summary>
		public bool IsReflectionShot
		{
			get;
			private set;
		}

		/// <summary>与えられた壁情報による反射時の反射角の情報を取得する。</summary>
		public float? ReflectionAngle
		{
			get;
			protected set;
		}

		/// <summary>自傷ダメージの計算を取得する。</summary>
		public DataSelfHarm SelfHarm
		{
			get;
			private set;
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		public DRDataShot(long id) : base(id)
		{
			// InitializeFromDB is virtual, so a subclass override runs here, before that
			// subclass's own constructor body.
			InitializeFromDB();
		}

		#region ADRDatabaseInitializedData
		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		public override void InitializeFromDB()
		{
			DRDatabaseManager drDatabaseManager		= DRDatabaseManager.Instance;

			// Any exception from the query or the reads is caught and dropped, so properties set
			// before the failure keep their values and the rest keep defaults.
			try
			{
				// The shared builder is emptied first so text from an earlier query does not end
				// up in this one.
				CommandStatementBuilder.Length						= 0;
				// Column order is fixed: each assignment below reads at the current index and then
				// advances it, so these 23 columns must stay in step with the assignments.
				CommandStatementBuilder.Append("SELECT effect_shot, effect_scale, collision_offset, kind , damage_class , damage , speed , duration , hit_detect_range , death_motion , minimum_damage , damage_resistance_kind , effect_hit , resistance_set_id , damage_level_ratio , reflection_angle , barrier_damage_ratio , breakable_shot_damage_ratio , acceleration ,ellipse , homing , avatar , params ");
				CommandStatementBuilder.Append("FROM shots WHERE id = ");
				CommandStatementBuilder.Append(ID);

				using (var reader = drDatabaseManager.ExecuteQuery(CommandStatementBuilder.ToString()))
				{
					// With no matching row, every property keeps its default value.
					if (reader.HasRows)
					{
						var index	= 0;

						//	集める
						reader.Read();
						// effect_shot holds comma-separated integers; only the first one is used
						// as the effect kind.
						Effect			= (EShotNormalEffect)(DRUtility.Data.StringCSVToIntArray(reader.GetString(index)))[0];		index++;
						// Integer columns are turned into floats by DBIntegerToFloat; NULL falls
						// back to a per-column default, here 1.0 for scale and 0 for the next
						// ones.
						EffectScale		= reader.IsDBNull(index) ? 1.0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));	index++;
						CollisionOffset	= reader.IsDBNull(index) ? 0.0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));	index++;
						Type			= (EShotType)(reader.GetInt32(index));										index++;
						// Element defaults to enum value 1 when the column is NULL.
						Element			= (EElement)(reader.IsDBNull(index) ? 1 : reader.GetInt32(index));			index++;
						Damage			= reader.IsDBNull(index) ? 0.0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));	index++;
						Speed			= reader.IsDBNull(index) ? 0.0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));	index++;
						Duration		= reader.IsDBNull(index) ? 0.0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));	index++;
						CollisionRadius	= reader.IsDBNull(index) ? 0.0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));	index++;
						DeathAnimation	= (EDeathAnimation)reader.GetInt32(index);									index++;
						MinimumDamage	= reader.IsDBNull(index) ? 0 : reader.GetInt32(index);						index++;
						DamageResistanceKind = reader.IsDBNull(index) ? 0 : reader.GetInt32(index);					index++;
						HitDamageEffectType	= (EDamageElementType)(reader.IsDBNull(index) ? (int)EDamageElementType.None : reader.GetInt32(index));	index++;
						// Only the id is kept here; LinkDataReferences later turns it into
						// resistance entries.
						resistanceSetID = reader.IsDBNull(index) ? default(long?) : reader.GetInt64(index);			index++;
						DamageLevelRatio = reader.IsDBNull(index) ? 0.0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));	index++;
						// A NULL reflection_angle stays null, which selects the mirror reflection
						// in DataReflection.
						ReflectionAngle	= reader.IsDBNull(index) ? default(float?) : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));	index++;
						BarrierDamageRatio = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));								index++;
						BreakableShotDamageRatio = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));						index++;

						// The helpers take the index by value and their own increments stay local,
						// so the index is advanced here after each call.
						SetAcceleration(reader, index);															index++;
						SetEllipseShot(reader, index);															index++;

						// Only the value 1 enables homing; NULL or any other value gives false.
						IsHoming		= reader.IsDBNull(index) ? false : reader.GetInt32(index) == 1 ? true : false;			index++;
						SetAvatar(reader, index);																index++;

						// params is parsed once and shared by the four setters below; each falls
						// back to defaults when the dictionary is null.
						var dataParams	= reader.IsDBNull(index) ? null : reader.GetString(index);						index++;
						var parse		= MiniJSON.Json.Deserialize(dataParams) as IDictionary<string, object>;
						SetBindTime(parse);
						SetHomingTime(parse);
						// SetReflectionShot reads ReflectionAngle, so it must follow the
						// assignment of that column above.
						SetReflectionShot(parse);
						SetSelfHarm(parse);
					}
					else
					{
						//	なくてもArchはエフェクト処理で別クラスを使っているので、エラーは吐かない
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		public override void LinkDataReferences()
		{
			DRDataManager	drDataManager	= DRDataManager.Instance;

			DRDataUnitManager drDataUnitManager = drDataManager.UnitManager;

			// Cleared first so that calling this again does not append duplicates.
			_resistanceValues.Clear();

			//	敵の耐性値設定を取得
			List<DRDataEnemyResistanceValues> drEnemyResistanceValueSet = resistanceSetID.HasValue ? drDataUnitManager.GetEnemyResistanceValueSet(resistanceSetID.Value, false) : null;
			// The list stays empty when no set id was stored or when the lookup returns null.
			if (drEnemyResistanceValueSet != null)
			{
				_resistanceValues.AddRange(drEnemyResistanceValueSet);
			}
		}
		#endregion

		/// <summary>データベースから取得情報で DRDataShotDictionary を作成する。</summary>
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataShot> shotDict)
		{
			DRDatabaseManager drDatabaseManager		= DRDatabaseManager.Instance;

			// A failure stops the loop; entries already added stay in the dictionary.
			try
			{
				// Only id and kind are read here; each CreateInstance call builds a subclass whose
				// constructor queries the full row for that id again.
				using (var reader = drDatabaseManager.ExecuteQuery("SELECT id, kind FROM shots"))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							var index	= 0;

							//	集める
							var id			= reader.GetInt64(index);							index++;
							var type		= (EShotType)reader.GetInt32(index);				index++;
							// A kind that CreateInstance does not map yields null, which is still
							// added under its id.
							shotDict.Add(id, CreateInstance(id, type));
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>データベースから取得情報で DRDataShot を作成する。</summary>
		public static DRDataShot LoadFromDB(long id)
		{
			DRDatabaseManager drDatabaseManager		= DRDatabaseManager.Instance;
			DRDataShot	shotData		= null;

			try
			{
				// Returns null if no row matches, the kind is not mapped, or reading fails.
				using (var reader = drDatabaseManager.ExecuteQuery(string.Format("SELECT kind FROM shots WHERE id={0}", id)))
				{
					if (reader.HasRows)
					{
						// Should several rows match, the last one read decides the instance.
						while (reader.Read())
						{
							var index	= 0;

							//	集める
							var type		= (EShotType)reader.GetInt32(index);				index++;
							shotData = CreateInstance(id, type);
						}
					}
				}
			}
			catch (Exception)
			{
			}

			return shotData;
		}

		/// <summary>指定IDのショットを生成する。</summary>
		private static DRDataShot CreateInstance(long id, EShotType type)
		{
			DRDataShot result = null;
			// Some kinds share one data class: Normal, DirectDamage and DirectNormalDamage map to
			// DRDataShotNormal, Field and ControllableField to DRDataShotField, and SpecialShot
			// and DirectDamageSpShot to DRDataShotBreakableBullet.
			switch (type)
			{
			case EShotType.Normal:
			case EShotType.DirectDamage:
			case EShotType.DirectNormalDamage:
				result = new DRDataShotNormal(id);
				break;
			case EShotType.Laser:
				result = new DRDataShotLaser(id);
				break;
			case EShotType.Explosive:
				result = new DRDataShotExplosive(id);
				break;
			case EShotType.LockLaser:
				result = new DRDataShotLockLaser(id);
				break;
			case EShotType.Option:
				result = new DRDataShotOption(id);
				break;
			case EShotType.Field:
				result = new DRDataShotField(id);
				break;
			case EShotType.Boomerang:
				result = new DRDataShotBoomerang(id);
				break;
			case EShotType.HomingLaser:
				result = new DRDataShotHomingLaser(id);
				break;
			case EShotType.BulletTime:
				result = new DRDataShotBulletTime(id);
				break;
			case EShotType.Combo:
				result = new DRDataShotCombo(id);
				break;
			case EShotType.DamageArea:
				result = new DRDataShotDamageArea(id);
				break;
			case EShotType.SpecialShot:
			case EShotType.DirectDamageSpShot:
				result = new DRDataShotBreakableBullet(id);
				break;
			case EShotType.ContinuouslySlash:
				result = new DRDataShotContinuouslySlash(id);
				break;
			case EShotType.Slash:
				result = new DRDataShotSlash(id);
				break;
			case EShotType.ControllableField:
				result = new DRDataShotField(id);
				break;
			case EShotType.ReflectionLaser:
				result = new DRDataShotReflectionLaser(id);
				break;
			case EShotType.ReflectionHomingLaser:
				result = new DRDataShotReflectionHomingLaser(id);
				break;
			case EShotType.ContinuityExplosive:
				result = new DRDataShotContinuityExplosive(id);
				break;
			case EShotType.Charge:
				result = new DRDataShotCharge(id);
				break;
			case EShotType.SpinSlash:
				result = new DRDataShotSpinSlash(id);
				break;
			case EShotType.Arch:
				result = new DRDataShotArch(id);
				break;
			case EShotType.Cannon:
				result = new DRDataShotCannon(id);
				break;
			case EShotType.Tap:
				result = new DRDataShotTap(id);
				break;
			}
			// Kinds missing from the switch leave result null.
			return result;
		}

		#region 設定項目為のショット情報設定処理

		/// <summary>ショットの加速情報を指定data_acceleration から読み込んで設定する。</summary>
		/// <param name="reader">読み込みデータを扱うreader。</param>
		/// <param name="readIndex">読み込む番地。</param>
		private void SetAcceleration(SqliteDataReader reader, int readIndex)
		{
			// A NULL column becomes a null string for the JSON parser.
			var dataAcceleration		= reader.IsDBNull(readIndex) ? null : reader.GetString(readIndex);
			readIndex++;

			var paras				= JSONObject.Parse(dataAcceleration);

			//	ショットのない可能性がある加速データを読み込む
			if (paras == null)
			{
				// When parsing yields no object, the defaults of DataAcceleration apply.
				Acceleration = new DataAcceleration();
			}
			else
			{
				// Each JSON number is divided by 1000, so accel 2500 becomes 2.5 and max_speed
				// 8000 becomes 8.
				Acceleration = new DataAcceleration((float)paras.GetNumber("accel") / 1000.0f, (float)paras.GetNumber("d_accel") / 1000.0f, (float)paras.GetNumber("min_speed") / 1000.0f, (float)paras.GetNumber("max_speed") / 1000.0f);
			}
		}

		/// <summary>楕円弾を指定data_ellipse から読み込んで設定する。</summary>
		/// <param name="reader">読み込みデータを扱うreader。</param>
		/// <param name="readIndex">読み込む番地。</param>
		private void SetEllipseShot(SqliteDataReader reader, int readIndex)
		{
			var dataEllipseShot		= reader.IsDBNull(readIndex) ? null : reader.GetString(readIndex);
			readIndex++;

			var paras				= JSONObject.Parse(dataEllipseShot);

			//	ショットのない可能性がある楕円データを読み込む
			if (paras == null)
			{
				// No ellipse JSON means the shot is not an ellipse shot.
				Ellipse			= null;
			}
			else
			{
				// follow and radial are optional, with defaults 0 and false; the other keys are
				// read unconditionally.
				var followSpeed		= paras.ContainsKey("follow") ? (float)paras.GetNumber("follow") / 1000.0f : 0.0f;
				var isRadial		= paras.ContainsKey("radial") ? paras.GetBoolean("radial") : false;

				// Values are divided by 1000 here, and EllipseShot then converts the angle values
				// to radians: start_angle 45000 becomes 45 degrees, then about 0.785.
				Ellipse			= new EllipseShot((float)paras.GetNumber("center_x") / 1000.0f,
												  (float)paras.GetNumber("center_y") / 1000.0f,
												  paras.GetBoolean("absolute"),											//	絶対位置か?
												  (float)paras.GetNumber("x_axis_length") / 1000.0f,					//	楕円のX軸の長さ
												  (float)paras.GetNumber("y_axis_length") / 1000.0f,					//	楕円のY軸の長さ
												  (float)paras.GetNumber("start_angle") / 1000.0f,						//	初期の角度
												  (float)paras.GetNumber("speed") / 1000.0f,							//	楕円の回る速度
												  paras.GetBoolean("clockwise"),										//	時計回りか?
												  paras.GetBoolean("direction"),										//発射の向き。
												  followSpeed,															//	楕円に追随する速度の秒速。
												  isRadial																//	放射状に楕円発射を行うか?
												  );
			}
			// IsEllipseShot mirrors whether an ellipse was built.
			IsEllipseShot			= (Ellipse != null);
		}

		/// <summary>ショットのキャラクター表示設定の情報を指定avatarから読み込んで設定する。</summary>
		/// <param name="reader">読み込みデータを扱うreader。</param>
		/// <param name="readIndex">読み込む番地。</param>
		private void SetAvatar(SqliteDataReader reader, int readIndex)
		{
			var avatarJson= reader.IsDBNull(readIndex) ? null : reader.GetString(readIndex);
			readIndex++;

			var paras				= JSONObject.Parse(avatarJson);
			//	ショットのない可能性があるキャラクター表示データを読み込む
			if (paras == null)
			{
				// No avatar JSON leaves Avatar null.
				Avatar			= null;
			}
			else
			{
				// scale is divided by 1000, so 1500 gives 1.5; base_unit_id is taken unscaled,
				// with 0 when absent.
				var scale = ((float)paras.GetNumber("scale")) / 1000.0f;

				long baseUnitId = paras.ContainsKey("base_unit_id") ? (long)paras.GetNumber("base_unit_id") : 0;

				Avatar			= new DataAvatar(scale, baseUnitId);
			}
		}

		/// <summary>拘束弾の情報を指定paramsから読み込んで設定する。</summary>
		/// <param name="paras">値を参照する情報。</param>
		private void SetBindTime(IDictionary<string, object> paras)
		{
			if (null == paras)
			{
				BindTime	= 0f;
				IsBindShot	= false;
			}
			else
			{
				// Values in params are parsed from their string form and divided by 1000:
				// bind_time 2000 gives 2 seconds.
				BindTime	= paras.ContainsKey("bind_time") ? float.Parse(paras["bind_time"].ToString()) / 1000f : 0f;
				// Only a positive time marks a bind shot; zero or negative leaves it off.
				IsBindShot	= (0f < BindTime);
			}
		}

		/// <summary>追尾弾の情報を指定paramsから読み込んで設定する。</summary>
		/// <param name="paras">値を参照する情報。</param>
		private void SetHomingTime(IDictionary<string, object> paras)
		{
			if (null == paras)
			{
				HomingTime		= 0f;
			}
			else
			{
				// An absent homing_time gives 0, which the property documents as unlimited homing.
				HomingTime		= paras.ContainsKey("homing_time") ? float.Parse(paras["homing_time"].ToString()) / 1000.0f : 0f;
			}
		}

		/// <summary>反射弾の情報を指定paramsから読み込んで設定する。</summary>
		/// <param name="paras">値を参照する情報。</param>
		private void SetReflectionShot(IDictionary<string, object> paras)
		{
			if (null == paras)
			{
				IsReflectionShot	= false;
				// Without params, the reflection data has angle 0 and no walls, so Move never
				// finds a crossing.
				Reflection = new DataReflection(0.0f, null, null, null, null);
			}
			else
			{
				var left	= paras.ContainsKey("left_wall") ? (float?)(float.Parse(paras["left_wall"].ToString()))  : null;
				// Each wall is optional and is divided by 1000 only when present.
				left		= left.HasValue ? left.Value / 1000.0f : default(float?);
				var right	= paras.ContainsKey("right_wall") ? (float?)(float.Parse(paras["right_wall"].ToString()))  : null;
				right		= right.HasValue ? right.Value / 1000.0f : default(float?);
				var upper	= paras.ContainsKey("upper_wall") ? (float?)(float.Parse(paras["upper_wall"].ToString()))  : null;
				upper		= upper.HasValue ? upper.Value / 1000.0f : default(float?);
				var lower	= paras.ContainsKey("lower_wall") ? (float?)(float.Parse(paras["lower_wall"].ToString()))  : null;
				lower		= lower.HasValue ? lower.Value / 1000.0f : default(float?);

				// A shot counts as reflecting if at least one wall is given.
				IsReflectionShot	= (left != null | right != null | upper != null | lower != null);

				// The angle comes from the reflection_angle column read in InitializeFromDB.
				Reflection	= new DataReflection(ReflectionAngle, left, right, upper, lower);
			}
		}

		/// <summary>自傷ダメージの計算を指定 paramsから読み込んで設定する。</summary>
		/// <param name="paras">値を参照する情報。</param>
		private void SetSelfHarm(IDictionary<string, object> paras)
		{
			if (null == paras)
			{
				SelfHarm = new DataSelfHarm(0f, 0f);
			}
			else
			{
				// For example, self_harm_fixed 5000 and self_harm_ratio 100 give 5 plus 10 percent
				// of hp in DataSelfHarm.Damage.
				var fixedDamage = paras.ContainsKey("self_harm_fixed") ? float.Parse(paras["self_harm_fixed"].ToString()) / 1000f : 0f;
				var ratioDamage = paras.ContainsKey("self_harm_ratio") ? float.Parse(paras["self_harm_ratio"].ToString()) / 1000f : 0f;

				SelfHarm = new DataSelfHarm(fixedDamage, ratioDamage);
			}
		}
		#endregion
	}
	#endregion
}
