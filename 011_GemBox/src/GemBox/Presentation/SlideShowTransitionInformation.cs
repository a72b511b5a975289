/*
 * Stores a slide transition's type, effect, speed, timing, advance rules and sound as nullable
 * properties, where null means not specified. The sound is kept as separate content and name
 * fields, and AudioReference combines them into an AudioContent and splits them apart again.
 */
using System;
using GemBox.Presentation.Media;

namespace GemBox.Presentation {

	internal sealed class SlideShowTransitionInformation : ValueTypeCollectionBase<SlideShowTransitionInformation> {
		
		TransitionType? _type;
		TransitionEffect? _effect;
		TransitionSpeed? _speed;
		
		int? _durationInMilliseconds;
		/// <summary>
		/// The sound's name and content are stored separately. AudioReference is the only member
		/// that keeps them in step.
		/// </summary>
		string _audioContentName;
		Content _audioContent;

		bool? _hasAudioContentStopPrevious;
		int? _advanceTimeInMilliseconds;
		bool? _advanceOnMouseClick;
		bool? _advanceOnTime;
		bool? _loopAudio;

		public SlideShowTransitionInformation() {

		}

		public TransitionType? Type {
			get { return _type; }
			set { _type = value; }
		}

		public TransitionEffect? Effect {
			get { return _effect; }
			set { _effect = value; }
		}

		public TransitionSpeed? Speed {
			get { return _speed; }
			set { _speed = value; }
		}

		public Int32? DurationInMilliseconds {
			get { return _durationInMilliseconds; }
			set { _durationInMilliseconds = value; }
		}

		public string AudioContentName {
			get { return _audioContentName; }
			set { _audioContentName = value; }
		}

		public Content AudioContent {
			get { return _audioContent; }
			set { _audioContent = value; }
		}

		public Boolean? HasAudioContentStopPrevious {
			get { return _hasAudioContentStopPrevious; }
			set { _hasAudioContentStopPrevious = value; }
		}

		public Int32? AdvanceTimeInMilliseconds {
			get { return _advanceTimeInMilliseconds; }
			set { _advanceTimeInMilliseconds = value; }
		}

		public Boolean? AdvanceOnMouseClick {
			get { return _advanceOnMouseClick; }
			set { _advanceOnMouseClick = value; }
		}

		public Boolean? AdvanceOnTime {
			get { return _advanceOnTime; }
			set { _advanceOnTime = value; }
		}

		public Boolean? LoopAudio {
			get { return _loopAudio; }
			set { _loopAudio = value; }
		}
		
		public AudioContent AudioReference {
			// Builds a new AudioContent on every read, wrapping the stored content and name.
			// Changing the Name on the returned object is not written back.
			get { return (AudioContent != null) ? new AudioContent(MediaType.Audio, AudioContent) { Name = AudioContentName } : null; }
			set {
				
				// Assigning null clears both the content and its name.
				if (value == null) {
					
					AudioContent = null;
					AudioContentName = null;
					return;
				}
				
				AudioContent = value.Content;
				// An empty name is stored as null, so the getter never returns an empty string as
				// the Name.
				AudioContentName = String.IsNullOrEmpty(value.Name) ? null : value.Name;
			}
		}
	}
}
