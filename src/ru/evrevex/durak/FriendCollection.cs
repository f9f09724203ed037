/*
 * Keeps the displayed friends as IFriend objects and raises OnAdded and OnRemoved for changes made
 * through Add, Remove and RemoveAll. The two JsonData overloads of Add merge server lists by id:
 * unknown ids become new entries, known ones get their status updated, and every id seen is
 * recorded in tmpFriends. RefreshFriends then removes the entries whose id was missing from the
 * last such merge, so it needs one of those Add calls to have run first. A third Add builds
 * SocialFriendToInvate entries from dictionaries with id, first_name, last_name and photo_50 keys.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace ru.evrevex.durak
{
	public class FriendCollection : MonoBehaviour
	{
		public List<IFriend> friends = new List<IFriend>();

		public List<int> tmpFriends;

		public event MainGameController.DChanged OnAdded;

		public event MainGameController.DChanged OnRemoved;

		public IFriend this[int index]
		{
			get
			{
				return friends[index];
			}
			protected set
			{
				friends[index] = value;
			}
		}

		public FriendCollection()
		{
			// The empty handlers keep both events non-null, so they can be raised without checks.
			OnAdded += delegate (object[] args)
			{
			};
			OnRemoved += delegate (object[] args)
			{
			};
		}

		/// <summary>
		/// typeFriends sets visibility. With 0, online and offline friends are shown and ignored
		/// users are hidden. With any other value friends are hidden, and ignored users are shown
		/// only for 1.
		/// </summary>
		public void Add(JsonData data, int typeFriends)
		{
			tmpFriends = new List<int>();
			for (int i = 0; i < data["friends_online"].Count; i++)
			{
				// A known id is cast to GameFriend for the update, so entries with these ids must
				// be GameFriend objects.
				IFriend friend = IsAdded((int)data["friends_online"][i]["id"]);
				if (friend == null)
				{
					GameFriend gameFriend = new GameFriend((int)data["friends_online"][i]["id"], (string)data["friends_online"][i]["username"], (string)data["friends_online"][i]["avatar"], (int)data["friends_online"][i]["status"]);
					friends.Add(gameFriend);
					OnAdded(new object[]
					{
						gameFriend
					});
					// Visibility is set after OnAdded, so a listener first receives the friend in
					// its default shown state and only afterwards gets the IsShow change.
					if (typeFriends == 0)
					{
						gameFriend.IsShow = true;
					}
					else
					{
						gameFriend.IsShow = false;
					}
				}
				else
				{
					((GameFriend)friend).SetStatus((int)data["friends_online"][i]["status"]);
				}
				tmpFriends.Add((int)data["friends_online"][i]["id"]);
			}
			for (int j = 0; j < data["friends_offline"].Count; j++)
			{
				IFriend friend2 = IsAdded((int)data["friends_offline"][j]["id"]);
				if (friend2 == null)
				{
					// Offline friends get status -1, which GameFriend maps to empty.
					GameFriend gameFriend = new GameFriend((int)data["friends_offline"][j]["id"], (string)data["friends_offline"][j]["username"], (string)data["friends_offline"][j]["avatar"], -1);
					friends.Add(gameFriend);
					OnAdded(new object[]
					{
						gameFriend
					});
					if (typeFriends == 0)
					{
						gameFriend.IsShow = true;
					}
					else
					{
						gameFriend.IsShow = false;
					}
				}
				else
				{
					((GameFriend)friend2).SetStatus(-1);
				}
				tmpFriends.Add((int)data["friends_offline"][j]["id"]);
			}
			for (int k = 0; k < data["ignore"].Count; k++)
			{
				IFriend friend3 = IsAdded((int)data["ignore"][k]["id"]);
				// Ignored users already in the list are left unchanged, but their id is still
				// recorded so that RefreshFriends keeps them.
				if (friend3 == null)
				{
					BlockFriend blockFriend = new BlockFriend((int)data["ignore"][k]["id"], (string)data["ignore"][k]["username"], (string)data["ignore"][k]["avatar"]);
					friends.Add(blockFriend);
					OnAdded(new object[]
					{
						blockFriend
					});
					if (typeFriends == 1)
					{
						blockFriend.IsShow = true;
					}
					else
					{
						blockFriend.IsShow = false;
					}
				}
				tmpFriends.Add((int)data["ignore"][k]["id"]);
			}
		}

		public void RefreshFriends()
		{
			// Removals are collected first, because Remove changes the friends list, which foreach
			// does not allow while it enumerates.
			List<IFriend> list = new List<IFriend>();
			foreach (IFriend friend in friends)
			{
				Debug.Log(friend.Id + " " + tmpFriends.IndexOf(friend.Id));
				if (tmpFriends.IndexOf(friend.Id) == -1)
				{
					list.Add(friend);
				}
			}
			while (list.Count > 0)
			{
				Remove(list[0]);
				list.Remove(list[0]);
			}
		}

		public void Add(JsonData data)
		{
			tmpFriends = new List<int>();

			for (int i = 0; i < data["friends_online"].Count; i++)
			{
				// Known entries are cast to FriendToInvate here, and an entry in request status
				// keeps that status instead of taking the server's value.
				IFriend friend = IsAdded((int)data["friends_online"][i]["id"]);
				if (friend == null)
				{
					FriendToInvate friendToInvate = new FriendToInvate((int)data["friends_online"][i]["id"], (string)data["friends_online"][i]["username"], (string)data["friends_online"][i]["avatar"], (int)data["friends_online"][i]["status"]);
					friends.Add(friendToInvate);
					OnAdded(new object[]
					{
						friendToInvate
					});
				}
				else if (((FriendToInvate)friend).Status != FriendToInvate.OnlineStatus.request)
				{
					((FriendToInvate)friend).SetStatus((int)data["friends_online"][i]["status"]);
				}
				tmpFriends.Add((int)data["friends_online"][i]["id"]);
			}
			for (int j = 0; j < data["friends_offline"].Count; j++)
			{
				IFriend friend2 = IsAdded((int)data["friends_offline"][j]["id"]);
				if (friend2 == null)
				{
					FriendToInvate friendToInvate = new FriendToInvate((int)data["friends_offline"][j]["id"], (string)data["friends_offline"][j]["username"], (string)data["friends_offline"][j]["avatar"], -1);
					friends.Add(friendToInvate);
					OnAdded(new object[]
					{
						friendToInvate
					});
				}
				else if (((FriendToInvate)friend2).Status != FriendToInvate.OnlineStatus.request)
				{
					((FriendToInvate)friend2).SetStatus(-1);
				}
				tmpFriends.Add((int)data["friends_offline"][j]["id"]);
			}
		}

		/// <summary>
		/// Ids found in importFriendsId are skipped. Adding stops once the whole collection holds
		/// 20 entries, counting earlier friends: with 18 already present, two more are added before
		/// it stops.
		/// </summary>
		public void Add(List<object> data, List<object> importFriendsId)
		{
			for (int i = 0; i < data.Count; i++)
			{
				Dictionary<string, object> dictionary = (Dictionary<string, object>)data[i];
				Debug.Log(int.Parse(dictionary["id"].ToString()));
				bool flag = true;
				if (importFriendsId != null && importFriendsId.IndexOf(dictionary["id"]) > -1)
				{
					flag = false;
				}
				if (flag)
				{
					SocialFriendToInvate socialFriendToInvate = new SocialFriendToInvate(int.Parse(dictionary["id"].ToString()), dictionary["first_name"] + " " + dictionary["last_name"], dictionary["photo_50"].ToString(), -1);
					friends.Add(socialFriendToInvate);
					OnAdded(new object[]
					{
						socialFriendToInvate
					});
				}
				if (friends.Count >= 20)
				{
					break;
				}
			}
		}

		public void Remove(IFriend m)
		{
			friends.Remove(m);
			OnRemoved(new object[]
			{
				m
			});
		}

		/// <summary>
		/// Linear search that returns the first entry with a matching id, or null.
		/// </summary>
		private IFriend IsAdded(int id)
		{
			foreach (IFriend friend in friends)
			{
				if (friend.Id == id)
				{
					return friend;
				}
			}
			return null;
		}

		public void Clear()
		{
			friends.Clear();
		}

		/// <summary>
		/// Raises OnRemoved for every entry before clearing. Clear alone removes the entries
		/// without events.
		/// </summary>
		public virtual void RemoveAll()
		{
			for (int i = 0; i < friends.Count; i++)
			{
				OnRemoved(new object[]
				{
					friends[i]
				});
			}
			Clear();
		}

		public int Count
		{
			get
			{
				return friends.Count;
			}
		}
	}
}
