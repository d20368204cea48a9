// Stand-in for the TabTale framework: SoundManager, plays sound ids on layers; there is no audio output, so what it plays is recorded for tests to read.
using System.Collections.Generic;

namespace TabTale
{
    public class SoundManager
    {
        // every sound started, in order
        public readonly List<string> playedSounds = new List<string>();
        // looping sounds still playing, per layer
        public readonly Dictionary<SoundLayer, List<string>> loopingSounds = new Dictionary<SoundLayer, List<string>>();
        // layers the user muted; nothing plays on them
        public readonly HashSet<SoundLayer> mutedLayers = new HashSet<SoundLayer>();

        // Plays one id picked at random from ids; an empty id plays nothing.
        public void PlaySound(List<string> ids, SoundLayer layer = SoundLayer.Main, bool loop = false)
        {
            if (ids == null || ids.Count == 0 || IsLayerMuted(layer))
                return;
            string id = ids[UnityEngine.Random.Range(0, ids.Count)];
            if (string.IsNullOrEmpty(id))
                return;
            playedSounds.Add(id);
            if (loop)
            {
                if (!loopingSounds.ContainsKey(layer))
                    loopingSounds[layer] = new List<string>();
                loopingSounds[layer].Add(id);
            }
        }

        // Stops every playing instance of these ids on the layer.
        public void StopSound(List<string> ids, SoundLayer layer)
        {
            if (loopingSounds.ContainsKey(layer))
                loopingSounds[layer].RemoveAll(ids.Contains);
        }

        public void StopSoundLayer(SoundLayer layer)
        {
            loopingSounds.Remove(layer);
        }

        public bool IsLayerMuted(SoundLayer layer)
        {
            return mutedLayers.Contains(layer);
        }
    }
}
