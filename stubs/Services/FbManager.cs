// Stand-in for the game's Facebook manager: no network; each request answers after ResponseTime from local data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FbManager : MonoBehaviour
{
    public float ResponseTime = 1f;
    public bool FailRequests;
    // Friends' scores; PostScore adds or raises the player's own row.
    public List<PlayerScore> Scores = new List<PlayerScore>();

    public event Action OnSuscceedEvent;
    public event Action<object> OnSuscceedWithResponseEvent;
    public event Action<string> OnFailedEvent;

    private Coroutine _pending;

    public void PostScore(int score)
    {
        Request("score " + score + " posted", () =>
        {
            string name = PersintentDataHandler.current.LastStoredPlayerName;
            int index = Scores.FindIndex(x => x.Name == name);
            if (index < 0)
            {
                Scores.Add(new PlayerScore { Name = name, Score = score });
            }
            else if (Scores[index].Score < score)
            {
                Scores[index] = new PlayerScore { Name = name, Score = score };
            }
            return null;
        });
    }

    public void PostAchievement(string url)
    {
        Request("achievement " + url + " posted", () => null);
    }

    public void FriendsScore()
    {
        Request("friends' scores loaded", () =>
        {
            string name = PersintentDataHandler.current.LastStoredPlayerName;
            List<PlayerScore> sorted = Scores.OrderByDescending(x => x.Score)
                .Select(x => new PlayerScore { Name = x.Name, Score = x.Score }).ToList();
            return new FriendsScore { Scores = sorted, OwnScoreIndex = sorted.FindIndex(x => x.Name == name) };
        });
    }

    public void InviteFriends()
    {
        Request("invitation sent", () => null);
    }

    /// <summary>
    /// Drops the pending answer: no event follows for it.
    /// </summary>
    public void CancelLastRequest()
    {
        if (_pending != null)
        {
            StopCoroutine(_pending);
            _pending = null;
            Debug.Log("Facebook: request cancelled");
        }
    }

    private void Request(string done, Func<object> answer)
    {
        _pending = StartCoroutine(Respond(done, answer));
    }

    /// <summary>
    /// A null answer is reported through OnSuscceedEvent, any other through OnSuscceedWithResponseEvent.
    /// </summary>
    private IEnumerator Respond(string done, Func<object> answer)
    {
        yield return new WaitForSeconds(ResponseTime);
        _pending = null;

        if (FailRequests)
        {
            Debug.Log("Facebook: request failed");
            if (OnFailedEvent != null)
            {
                OnFailedEvent("Network error");
            }
            yield break;
        }

        object response = answer();
        Debug.Log("Facebook: " + done);
        if (response == null)
        {
            if (OnSuscceedEvent != null)
            {
                OnSuscceedEvent();
            }
        }
        else if (OnSuscceedWithResponseEvent != null)
        {
            OnSuscceedWithResponseEvent(response);
        }
    }
}
