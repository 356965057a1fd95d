/*
 * Queues shouts and shows them one at a time, each for ShoutTime seconds, through a TaskManager
 * chain. Combo shouts are chosen by combo group index, and other shouts by key, each picked at
 * random from its group. Sound 14 or 15 plays by shout type. When the queue empties, the time
 * label returns. Reset clears the queue, stops the pending chain and restores the label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class ShoutsManager : MonoBehaviour
{
    public ScoreManager ScoreManager;
    public GameUIManager GameUIManager;
    public float ShoutTime = 2f;
    public List<ShoutGroup> ComboShouts = new List<ShoutGroup>();
    public List<ShoutGroup> OtherShouts = new List<ShoutGroup>();

    private Queue<Shout> _shoutQueue = new Queue<Shout>();
    private bool _queueInProgress;
    private TaskQueue _shoutTask;

    public void Start()
    {

    }

    public void Reset()
    {
        _shoutQueue.Clear();
        // The flag is cleared along with the queue, so the next shout starts a new chain at once.
        _queueInProgress = false;
        if (_shoutTask != null)
        {
            _shoutTask.Stop();
        }
        GameUIManager.ShoutEnd();
        GameUIManager.ShoutReset();
    }

    public void ComboShout(int comboGroup)
    {
        // comboGroup indexes ComboShouts directly; group 0 is the one StopCombo plays when a combo
        // ends.
        Shout shout = ComboShouts[comboGroup].Shouts[UnityEngine.Random.Range(0, ComboShouts[comboGroup].Shouts.Count)];
        _shoutQueue.Enqueue(shout);

        ResolveShoutQueue();
    }

    public void Shout(string key)
    {
        // An unknown key matches nothing and the shout is silently dropped.
        ShoutGroup shoutGroup = OtherShouts.FirstOrDefault(x => x.Key == key);

		if (shoutGroup != null)
		{
			_shoutQueue.Enqueue(shoutGroup.Shouts[UnityEngine.Random.Range(0, shoutGroup.Shouts.Count)]);
		
			ResolveShoutQueue();
		}
    }

    private void ResolveShoutQueue()
    {
        // Only one chain runs at a time; shouts that arrive meanwhile wait in the queue for the
        // next pass.
        if (_queueInProgress)
        {
            return;
        }

        if (_shoutQueue.Count > 0)
        {
            _queueInProgress = true;

            _shoutTask = TaskManager.main.Start().
                Then(() =>
                    {
                        Shout shout = _shoutQueue.Dequeue();
                        GameUIManager.ShowShout(shout.Text, shout.Type);
						if (shout.Type == ShoutType.Positive)
						{
                            AudioManager.instance.PlaySfx(14);
						}
						else
						{
                            AudioManager.instance.PlaySfx(15);
						}
                    }).
                ThenWaitFor(ShoutTime).
                Then(() =>
                    {
                        // After the wait, the flag is cleared, and either the next queued shout
                        // starts or the time label is restored.
                        if (_shoutQueue.Count > 0)
                        {
                            _queueInProgress = false;
                            ResolveShoutQueue();
                        }
                        else
                        {
                            _queueInProgress = false;
                            GameUIManager.ShoutEnd();
                        }
                    });
        }
        else
        {
            GameUIManager.ShoutEnd();
        }
    }
}
