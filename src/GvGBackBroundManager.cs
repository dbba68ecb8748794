/*
 * Loads a battle background by type. It finds the ground renderer on this object and requests the
 * environment asset bundle for that type. When the download finishes, it applies the ground and
 * sky materials from ResourceMan and then calls the optional callback. SetRandomField picks any
 * type other than STAGE_NONE from a seed, and the debug buttons drive both paths.
 */
using System;
using System.Collections.Generic;
using Def.Enum;
using DG.Tweening;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class GvGBackBroundManager : MonoBehaviour
{
		[SerializeField] private Def.Enum.StageBackgroundType _backgroundType;

		/// <summary>背景のメッシュレンダラー 空</summary>
		[SerializeField] private MeshRenderer _skyMeshRenderer;

		/// <summary>背景のメッシュレンダラー 地面</summary>
		private Renderer _ground;

		#region デバッグ用

		[Button("SetFieldButton")]
		public int setFieldButton;

		public void SetFieldButton()
		{
				SingletonBehaviour<MasterMan>.i.DownLoadMasterSqlite(() =>
				{
						SetField(_backgroundType);
				});
		}

		[Button("RandomFieldButton")]
		public int randomFieldButton;

		public int _debugSeed = 1;

		public void RandomFieldButton()
		{
				SetRandomField(_debugSeed);
		}

		#endregion

		public void SetRandomField(int seed, Action onDone = null)
		{
				List<StageBackgroundType> bgTypeList = new List<StageBackgroundType>();
				foreach (Def.Enum.StageBackgroundType t in Enum.GetValues(typeof(Def.Enum.StageBackgroundType)))
				{
						//戦闘背景無し以外で
						if (t != Def.Enum.StageBackgroundType.STAGE_NONE)
						{
								bgTypeList.Add(t);
						}
				}
				// Seeding Unity's global random state makes a given seed always pick the same
				// background. It also resets the generator that other code shares.
				UnityEngine.Random.InitState(seed);
				int rand = UnityEngine.Random.Range(0, bgTypeList.Count);
				SetField(bgTypeList[rand],()=>
				{
						if (onDone != null)
						{
								onDone();
						}
				});
		}

		public void SetField(Def.Enum.StageBackgroundType backgroundType, Action onDone = null)
		{
				//念のためnullチェック
				if (!_ground)
				{
						// The ground renderer is fetched lazily from this GameObject. If there is
						// none, onDone still fires, so callers waiting on it go on.
						_ground = GetComponent<Renderer>();

						//地面レンダラーが取れなかったら何もしない
						if (!_ground)
						{
							if (onDone != null)
							{
									onDone();
							}
							return;
						}
				}

				//バンドルマネージャーから背景バンドルの取得
				AssetBundleMan.i.DownloadReqByIndividual(ABCategory.BattleEnvironment, "battle_environment_" + ((int)backgroundType).ToString());
				// Materials are read only inside the download callback, once the bundle named from
				// the enum's integer value is loaded.
				AssetBundleMan.i.StartDownload(() =>
				{
						Debug.Log("背景のダウンロード完了:" + backgroundType);
						var groundMat = ResourceMan.i.GetGroundMaterial((int)backgroundType);
						var skyMat = ResourceMan.i.GetSkyMaterial((int)backgroundType);
						_ground.material = groundMat;
						_skyMeshRenderer.material = skyMat;   
                        if (onDone != null)
                        {
                                onDone();
                        }
                });
		}
}
