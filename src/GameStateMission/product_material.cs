namespace GameStateMission
{
	/// <summary>
	/// A material that a mission's product gives; widgets show it through its m_material.
	/// </summary>
	public class product_material
	{
		public DB.Master.m_material _mMaterial;
	}
}
