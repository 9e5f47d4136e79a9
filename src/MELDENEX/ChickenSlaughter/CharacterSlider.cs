/*
 * Builds a horizontal row of selectable characters from a CharacterItemList and keeps the chosen
 * one in PlayerPrefs under "Character". FillSlider, called from Start, creates for each character
 * a model, a click button, a name label, a score-to-unlock label and a lock image as children of
 * this object. It stores them in parallel lists indexed by character. Each entry shows either its
 * name or its lock, depending on the saved "TotalScore". Each button calls SelectCharacter with
 * its index to swap the MenuCharacter isSelected flags, and UpdateSliderContent reuses the same
 * lists to unlock entries whose threshold is now met.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MELDENEX.ChickenSlaughter
{
    public class CharacterSlider : MonoBehaviour
    {
        public CharacterItemList m_characterData;
        public GameObject m_characterSelectionBtnPrefab;
        public GameObject m_characterNamePrefab;
        public GameObject m_lockImagePrefab;
        public GameObject m_scoreToUnlockPrefab;

        /// <summary>
        /// One entry per character, in the order of m_characterData.m_characters; the list index is
        /// the character id used by SelectCharacter and saved in PlayerPrefs.
        /// </summary>
        private List<MenuCharacter> m_menuCharacters;
        /// <summary>
        /// Index into m_menuCharacters whose isSelected flag is set; FillSlider reads it from
        /// PlayerPrefs.
        /// </summary>
        private int m_selectedCharId;

        /// <summary>
        /// Filled in the same loop pass as m_menuCharacters, so index i in every list refers to the
        /// same character; UpdateSliderContent depends on that alignment.
        /// </summary>
        private List<GameObject> m_characterModels;
        private List<GameObject> m_characterNames;
        private List<GameObject> m_scoresToUnlock;
        private List<GameObject> m_lockImages;

        private RectTransform m_containerRectTransform;

        /// <summary>
        /// Width of one character slot in container units; Start replaces the inspector value
        /// before the slider is built.
        /// </summary>
        public float m_horizontalSpace = 400f;

        public AudioSource m_audioSource;

        /// <summary>
        /// The lists are created here so they exist before Start calls FillSlider.
        /// </summary>
        private void Awake()
        {
            m_menuCharacters = new List<MenuCharacter>();
            m_characterModels = new List<GameObject>();
            m_characterNames = new List<GameObject>();
            m_scoresToUnlock = new List<GameObject>();
            m_lockImages = new List<GameObject>();
        }

        private void Start()
        {
            // Slot width is 15% of the screen resolution width, e.g. 1920 px gives 288 per slot.
            m_horizontalSpace = Screen.currentResolution.width * .15f;

            FillSlider();

        }

        private void SelectCharacter(int characterId)
        {

            // Does nothing for a click on the current character or on one whose unlock score
            // exceeds the saved total; a missing TotalScore key reads as 0.
            if (characterId != m_selectedCharId && PlayerPrefs.GetInt("TotalScore") >= m_characterData.m_characters[characterId].m_scoreToUnlock)
            {
                m_menuCharacters[characterId].isSelected = true;
                PlayerPrefs.SetInt("Character", characterId);
                // Clears the old entry using the previous index, which is overwritten on the next
                // line.
                m_menuCharacters[m_selectedCharId].isSelected = false;
                m_selectedCharId = characterId;

                // The sound is optional; without an AudioSource, playback is skipped.
                if (m_audioSource)
                {
                    m_audioSource.Play();
                }

            }
        }

        /// <summary>
        /// Appends to the per-character lists without clearing them, so the indices it builds hold
        /// only for a single call.
        /// </summary>
        public void FillSlider()
        {
            // Starts from the saved character, which SelectCharacter only saves once unlocked.
            m_selectedCharId = PlayerPrefs.GetInt("Character");
            //instantiate each object and set its properties

            m_containerRectTransform = gameObject.GetComponent<RectTransform>();
            // The grandparent RectTransform height sizes every slot: models are scaled to 80% of
            // it, buttons fill it and labels take 15%.
            float panelHeight = transform.parent.parent.GetComponent<RectTransform>().rect.height;

            // Each pass scales the model so its renderer height becomes 80% of panelHeight, and
            // centres slot i at (i + 0.5 - count / 2) × spacing; e.g. with 3 characters and
            // spacing 288, x is -288, 0 and 288.
            for (int i = 0; i < m_characterData.m_characters.Count; i++)
            {
                //character model instanciation
                GameObject model = Instantiate(m_characterData.m_characters[i].m_characterSelectionModel);
                // Expects the model prefab to carry a MenuCharacter component; its position in the
                // list matches i.
                m_menuCharacters.Add(model.GetComponent<MenuCharacter>());
                model.transform.SetParent(gameObject.transform);

                m_characterModels.Add(model);

                //click button instanciation
                GameObject btn = Instantiate(m_characterSelectionBtnPrefab);
                btn.transform.SetParent(gameObject.transform);

                //compute new scale of model to fit its panel height
                float modelScale = ((model.transform.lossyScale.y * (panelHeight * 0.8f)) / model.GetComponent<Renderer>().bounds.size.y);
                //apply the scale
                model.transform.localScale = new Vector3(modelScale, modelScale, modelScale);
                //position the model in its panel
                model.transform.localPosition = new Vector3((i * m_horizontalSpace + m_horizontalSpace * 0.5f) - m_horizontalSpace * m_characterData.m_characters.Count * 0.5f, -panelHeight * 0.3f, -400);

                //resize selection button
                RectTransform btnRectTrans = btn.GetComponent<RectTransform>();
                // Scale is reset to 1 after reparenting, so the button size comes only from
                // sizeDelta: one slot wide and the full panel high.
                btn.transform.localScale = new Vector3(1f, 1f, 1f);
                btnRectTrans.sizeDelta = new Vector2(m_horizontalSpace, panelHeight);
                //set selection button at the same position as model
                btn.transform.localPosition = new Vector3(model.transform.localPosition.x, 0, 0);

                Button b = btn.GetComponent<Button>();
                // Copies the loop index so each listener captures its own value rather than the
                // single for-loop variable.
                int idChar = i;
                b.onClick.AddListener(() => { SelectCharacter(idChar); });

                GameObject characterName = Instantiate(m_characterNamePrefab);
                characterName.transform.SetParent(gameObject.transform);

                RectTransform characterNametTransform = characterName.GetComponent<RectTransform>();
                //set character name at same pos as model but lower in the panel
                characterName.transform.localPosition = new Vector3(model.transform.localPosition.x, -panelHeight * 0.4f, 0);
                characterName.transform.localScale = new Vector3(1f, 1f, 1f);
                // The name label is 70% of a slot wide and the score label below is 50%, both 15%
                // of the panel high at the same spot; only one of the two stays active.
                characterNametTransform.sizeDelta = new Vector2(m_horizontalSpace * 0.7f, panelHeight * 0.15f);
                // Expects a Text somewhere in the name prefab's children.
                characterName.transform.GetComponentInChildren<Text>().text = m_characterData.m_characters[i].m_characterName;
                m_characterNames.Add(characterName);

                GameObject scoreToUnlock = Instantiate(m_scoreToUnlockPrefab);
                scoreToUnlock.transform.SetParent(gameObject.transform);

                RectTransform scoreToUnlocktTransform = scoreToUnlock.GetComponent<RectTransform>();
                //set score to unlock at same pos as model but lower in the panel
                scoreToUnlock.transform.localPosition = new Vector3(model.transform.localPosition.x, -panelHeight * 0.4f, 0);
                scoreToUnlock.transform.localScale = new Vector3(1f, 1f, 1f);
                scoreToUnlocktTransform.sizeDelta = new Vector2(m_horizontalSpace * 0.5f, panelHeight * 0.15f);
                m_scoresToUnlock.Add(scoreToUnlock);

                GameObject lockImage = Instantiate(m_lockImagePrefab);
                lockImage.transform.SetParent(gameObject.transform);

                //apply the scale to the model again
                model.transform.localScale = new Vector3(modelScale, modelScale, modelScale);
                //set the lock image at the same horizontal pos as model
                lockImage.transform.localPosition = new Vector3(model.transform.localPosition.x, 0, -500);

                m_lockImages.Add(lockImage);

                // Locked case: hides the name, writes the threshold into the score label, puts the
                // locked material on the hidden parts and fires the "Locked" trigger. Otherwise
                // the score label and lock image are hidden.
                if (PlayerPrefs.GetInt("TotalScore") < m_characterData.m_characters[i].m_scoreToUnlock)
                {
                    characterName.SetActive(false);
                    scoreToUnlock.GetComponent<TextSet>().SetText(m_characterData.m_characters[i].m_scoreToUnlock.ToString());

                    LockedEffect currentEffect = model.GetComponent<LockedEffect>();
                    foreach (SkinnedMeshRenderer elem in currentEffect.m_elementsToHide)
                    {
                        // UpdateSliderContent later restores the prefab's sharedMaterial for the
                        // same element index.
                        elem.material = currentEffect.m_lockedMaterial;
                    }

                    currentEffect.m_animator.SetTrigger("Locked");
                }

                else
                {
                    scoreToUnlock.SetActive(false);
                    lockImage.SetActive(false);
                }
            }

            //set the slider scrollbar
            m_containerRectTransform.offsetMin = new Vector2(0, m_containerRectTransform.offsetMin.y);
            // The left offset is 0 and the right offset is count × spacing, e.g. 3 slots of 288
            // give 864.
            m_containerRectTransform.offsetMax = new Vector2(m_horizontalSpace * m_characterData.m_characters.Count, m_containerRectTransform.offsetMax.y);

            // The saved id must be a valid index into the list; a missing key reads as 0.
            m_menuCharacters[m_selectedCharId].isSelected = true;
        }

        /// <summary>
        /// Re-checks every character against the current TotalScore. An inactive name label marks
        /// an entry as still locked, so entries already unlocked are skipped.
        /// </summary>
        public void UpdateSliderContent()
        {
            for (int i = 0; i < m_characterData.m_characters.Count; i++)
            {
                if (PlayerPrefs.GetInt("TotalScore") >= m_characterData.m_characters[i].m_scoreToUnlock && !m_characterNames[i].activeSelf)
                {
                    m_scoresToUnlock[i].SetActive(false);
                    m_lockImages[i].SetActive(false);
                    m_characterNames[i].SetActive(true);

                    LockedEffect currentEffect = m_characterModels[i].GetComponent<LockedEffect>();
                    currentEffect.m_animator.SetTrigger("Unlocked");
                    for (int j = 0; j < currentEffect.m_elementsToHide.Count; j++)
                    {
                        // Takes the material from the same-index element of the source prefab's
                        // LockedEffect, so both element lists must match in order and count.
                        currentEffect.m_elementsToHide[j].material = m_characterData.m_characters[i].m_characterSelectionModel.GetComponent<LockedEffect>().m_elementsToHide[j].sharedMaterial;
                    }
                }

            }

        }
    }
}
