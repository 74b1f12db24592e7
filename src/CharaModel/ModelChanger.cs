using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace CharaModel
{
	/// <summary>
	/// 選手詳細の3Dモデル
	/// ・学校のユニフォーム（TextureChangerで作ったテクスチャ）を着せる
	/// ・身長と体格でモデルの大きさを変える
	/// </summary>
	public class ModelChanger : MonoBehaviour
	{
		//この身長で等倍
		const int BASE_HEIGHT = 170;
		//体格（0:ほっそり 1:ふつう 2:むっちり 3:怪物）ごとの横幅
		readonly float[] BOUND_SCALES = { 0.9f, 1.0f, 1.1f, 1.2f };

		[SerializeField] SkinnedMeshRenderer bodyRenderer = null;
		[SerializeField] MeshRenderer capRenderer = null;

		int height = BASE_HEIGHT;
		int bound = 1;

		//今着ているユニフォームの学校
		School currentSchool;
		//テクスチャ作成済みのユニフォーム（学校ID毎）
		Dictionary<int, Uniform> cacheUniforms = new Dictionary<int, Uniform>();

		/// <summary>
		/// 自校のユニフォームを作り直して着せる
		/// </summary>
		public async Task LoadMySchoolModelTexture()
		{
			School mySchool = GameData.GetMySchool();
			cacheUniforms.Remove(mySchool.Id);
			await LoadSchoolTexture(mySchool);
		}

		/// <summary>
		/// 指定の学校のユニフォームを着せる（nullなら自校）
		/// </summary>
		public async Task LoadOtherSchoolModelTexture(School school)
		{
			if (!TextureChanger.Instance.GetIsTextureLoaded())
			{
				return; //テクスチャ読込後に自校を着せる
			}
			if (school == null)
			{
				school = GameData.GetMySchool();
			}
			if (currentSchool != null && currentSchool.Id == school.Id)
			{
				return;
			}
			await LoadSchoolTexture(school);
		}

		private async Task LoadSchoolTexture(School school)
		{
			currentSchool = school;
			Uniform uniform;
			if (!cacheUniforms.TryGetValue(school.Id, out uniform))
			{
				uniform = school.Uniform;
				if (uniform == null)
				{
					return; //ユニフォーム未設定の学校は今の見た目のまま
				}
				await uniform.InitTexture();
				cacheUniforms[school.Id] = uniform;
			}
			if (currentSchool != school)
			{
				return; //読込中に別の学校に切り替わった
			}
			bodyRenderer.material.mainTexture = uniform.GetUniformTexture();
			capRenderer.material.mainTexture = uniform.GetCapTexture();
		}

		public void SetHeight(int height)
		{
			this.height = height;
		}

		public void SetBound(int bound)
		{
			this.bound = bound;
		}

		/// <summary>
		/// 身長と体格からモデルの大きさを決める
		/// </summary>
		public void CalcModelScale()
		{
			float heightScale = (float)height / BASE_HEIGHT;
			float boundScale = BOUND_SCALES[Mathf.Clamp(bound, 0, BOUND_SCALES.Length - 1)];
			transform.localScale = new Vector3(heightScale * boundScale, heightScale, heightScale * boundScale);
		}

		/// <summary>
		/// 作成済みのテクスチャを捨てる（読み込む学校が入れ替わる時）
		/// </summary>
		public void ClearCacheTexture()
		{
			cacheUniforms.Clear();
		}

		/// <summary>
		/// 次の表示で必ずテクスチャを着せ直す
		/// </summary>
		public void ResetCurrentSchool()
		{
			currentSchool = null;
		}
	}
}
