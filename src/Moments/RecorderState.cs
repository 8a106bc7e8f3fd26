/*
 * Names the three states a recorder can be in: recording, paused, preprocessing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Moments
{
    public enum RecorderState { Recording, Paused, PreProcessing }
}
