using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Obveza {
	/// <summary>
	/// Easily manage subtitles and rolling text boxes in UI.
	/// </summary>
	[ExecuteInEditMode]
	public class SubtitleManager : MonoBehaviour {
		private const string LOREM_IPSUM = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do " +
            "eiusmod tempor incididunt ut labore et dolore magna aliqua. Ut enim ad minim veniam, quis " +
            "nostrud exercitation ullamco laboris nisi ut aliquip ex ea commodo consequat.";       //Filler text for editor
        /// <summary>
        /// Added to the last sentence only, so a single short subtitle still stays readable after
        /// its share of the total time runs out.
        /// </summary>
        private const float FINAL_SENTENCE_EXTRA_TIME = 1.5f;                                        //Additional time on the last subtitle sentence
		/// <summary>
		/// Default duration is length times this, so a 100 character text lasts 7 seconds when no
		/// duration is passed.
		/// </summary>
		private const float READ_TIME_PER_CHARACTER = 0.07f;                                        //Average reading time per character

		[Header("Objects Links")]
		public Image basePanel;                                                                     //Subtitles background panel
		public Text subtitleText;                                                                   //Text where writing subtitles

		/// <summary>
		/// Splitting breaks at the first space at or after this index, so a chunk can run past this
		/// count up to the end of its word.
		/// </summary>
		public int maxCharactersNum = 90;                                                           //Number of characters allowed in a single subtitle sentence
		public bool showSubtitles = true;                                                           //To enable/disable the visualization of subtitles

		//Private subtitle variables
		private List<string> sentences;                                                             //Single subtitle sentences
		private float[] durations;                                                                  //Display duration of subtitle sentences
		private int currentSentence;                                                                //Current subtitle sentence
        private float currentSentenceTimer;                                                         //Seconds to the end of current writing time

		private void Start() {
			//Default initialization
			HidePanel();
		}

		private void Update() {
			if(Application.isPlaying) {
                //Count time for the current displayed sentence
                if(sentences != null) {
                    currentSentenceTimer -= Time.deltaTime;
                    // One sentence advances per frame at most; leftover negative time is dropped,
                    // not carried into the next sentence.
                    if(currentSentenceTimer <= 0) {
                        if(currentSentence < sentences.Count - 1) {
                            //Change sentence
                            currentSentence++;
                            subtitleText.text = sentences[currentSentence];
                            // The timer is replaced, not added to, so each sentence shows for its
                            // own share measured from when it appears.
                            currentSentenceTimer = durations[currentSentence];

                            //Add extra time at the end of last sentence
                            if(currentSentence == sentences.Count - 1) {
                                currentSentenceTimer += FINAL_SENTENCE_EXTRA_TIME;
                            }
                        }
                        else {
                            //No more sentences, hide the panel
                            HidePanel();
                        }
                    }
                }
			}
			else {
				//Editor use only
				EditorUpdate();
			}
		}

		private void EditorUpdate() {
			//Limit the maximum number of characters to avoid overflowing text
			if(maxCharactersNum < 0) {
				maxCharactersNum = 0;
			}

			//Always test the setup and the text display in editor mode
			if(subtitleText != null) {
				// Runs every editor frame, so any text typed into the field in edit mode is
				// overwritten by the filler.
				subtitleText.text = LOREM_IPSUM.Substring(0, Mathf.Min(maxCharactersNum, LOREM_IPSUM.Length));
			}
		}

		/// <summary>
		/// Show the specified subtitle text with the default duration.
		/// </summary>
		/// <param name="text">Subtitles text.</param>
		public void ShowSubtitle(string text) {
            // Zero makes the duration come from the text length.
            ShowSubtitle(text, 0);
		}

        /// <summary>
        /// Show the specified subtitle text with the specified duration.
        /// </summary>
        /// <param name="text">Subtitles text.</param>
        /// <param name="totalDuration">Lenght in seconds the subtitle must show.</param>
        public void ShowSubtitle(string text, float totalDuration = 0) {
            //Do nothing if subtitles are not enabled
            if(!showSubtitles) {
                return;
            }

            //Avoid hiding due to text empty
            if(text != string.Empty) {
                //Show subtitle text and background panel
                ShowPanel();

                //Set duration
                float duration = totalDuration;
                // Zero or negative means derive it: 40 characters give 40 * 0.07 = 2.8 seconds.
                if(duration <= 0) {
                    duration = text.Length * READ_TIME_PER_CHARACTER;
                }

                //Create single subtitle sentences and apply duration
                sentences = DivideText(text);
                // Durations are split by character share, so the sum matches the total before the
                // final extra time is added.
                durations = CalculateDuration(sentences, duration);

                //Start from the first sentence
                currentSentence = 0;
                subtitleText.text = sentences[currentSentence];

                //Calculate single sentence end time
                currentSentenceTimer = durations[currentSentence];

                //Add extra time if there is only one subtitle sentence
                if(durations.Length == 1) {
                    // With one sentence Update never advances, so the extra time has to be added
                    // here instead.
                    currentSentenceTimer += FINAL_SENTENCE_EXTRA_TIME;
                }
            }
            else {
                //Hide the panel
                HidePanel();
            }
        }

		/// <summary>
		/// Clears the active subtitle text.
		/// </summary>
		public void EraseSubtitle() {
            HidePanel();
		}

		private void ShowPanel() {
			basePanel.enabled = true;
		}

		private void HidePanel() {
            //Avoid running in editor
            if(!Application.isPlaying) {
                // In edit mode the filler text must stay visible, so nothing is cleared.
                return;
            }

            //Clear text and background
            subtitleText.text = string.Empty;
            // Null sentences stop the countdown in Update until the next ShowSubtitle.
            sentences = null;

            basePanel.enabled = false;
		}

		private List<string> DivideText(string text) {
			//Create a list for text slices
			List<string> slicedString = new List<string>();

			//Cycle through whole text
			string remainingString = text;
			// Search starts at the limit so each chunk holds at least maxCharactersNum characters
			// before its break.
			int newLineEnd = maxCharactersNum;

			//Cycle each slice until remainingString is less than max character size
			while(remainingString.Length > maxCharactersNum) {
				// The returned index is one past the space, so subtracting one gives the space
				// position, which becomes the exclusive end of the chunk.
				newLineEnd = FirstCharacterOccurence(remainingString, newLineEnd, ' ') - 1;

				//Avoid endless loop
				if(newLineEnd <= 0) {
					// No space after the limit gives -2, so the rest stays as one long sentence
					// instead of looping forever.
					break;
				}

				//Add text to list and remove it from the current string
				slicedString.Add(remainingString.Substring(0, newLineEnd));
				// Skips the space itself; with a limit of 10 and a space at 12, characters 0 to 11
				// are kept and the text restarts at 13.
				remainingString = remainingString.Substring(newLineEnd + 1, remainingString.Length - 1 - newLineEnd);
				newLineEnd = maxCharactersNum;
			}

			//Avoid creating a new subtitle for small parts of text
			if(remainingString.Length > (maxCharactersNum / 4.5f) || slicedString.Count == 0) {
				//Add remaining string to list
				slicedString.Add(remainingString);
			}
			else {
				//Append remaining text to the last subtitle sentence
				slicedString[slicedString.Count - 1] += " " + remainingString;
			}

			//Return the sliced string
			return slicedString;
		}

		/// <summary>
		/// Each sentence gets totalDuration scaled by its share of all characters.
		/// </summary>
		private float[] CalculateDuration(List<string> sentences, float totalDuration) {
			//Create an array of duration
			float[] durations = new float[sentences.Count];

			//Calculate total character count
			float characterCount = 0;

			for(int i = 0; i < sentences.Count; i++) {
				characterCount += sentences[i].Length;
			}

			//Calculate duration for each sentence
			for(int i = 0; i < sentences.Count; i++) {
				// With a single empty sentence the count is zero and the division gives NaN.
				durations[i] = (sentences[i].Length / characterCount) * totalDuration;
			}

			return durations;
		}

		private int FirstCharacterOccurence(string text, int index, char character) {
			//Search and identify character occurrence
			for(int i = index; i < text.Length; i++) {
				if(text[i] == character) {
					// Returns the position after the match, so callers subtract one to get the
					// match itself.
					return i + 1;
				}
			}

			//Not found
			return -1;
		}
	}
}
