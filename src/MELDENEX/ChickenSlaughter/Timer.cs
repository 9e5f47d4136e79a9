/*
 * Each frame, writes Game.Instance.gameTime into the attached Text using m_format, which shows two
 * decimals by default.
 */
namespace MELDENEX.ChickenSlaughter
{
	using UnityEngine;
	using UnityEngine.UI;
	
	public class Timer : MonoBehaviour
	{
		private Text m_timeScore;
		public string m_format = "{0:0.00}";
		
		void Awake()
		{
			m_timeScore = GetComponent<Text>();
		}
		
		// Update is called once per frame
		void Update()
		{
			m_timeScore.text = string.Format(m_format, Game.Instance.gameTime);
		}
	}
}
