/*
 * Play-tab data: the arena display order, a map from arena name to button model, and callbacks for
 * arena info, ticket and bonus updates. GetArenaButtonModel creates and stores a model on first
 * request.
 */
using System;
using System.Collections.Generic;

public class PlayModel : Model
{
    public List<string> ArenaOrder = new List<string>();

    public Dictionary<string, PlayArenaButtonModel> ArenaButtons = new Dictionary<string, PlayArenaButtonModel>();

    public Action OnArenaInfoUpdated;

    public Action OnTicketsCountUpdate;

    public Action OnArenaBonusUpdated;

    public PlayArenaButtonModel GetArenaButtonModel(string arena)
    {
        if (!ArenaButtons.TryGetValue(arena, out PlayArenaButtonModel model))
        {
            model = new PlayArenaButtonModel();
            ArenaButtons.Add(arena, model);
        }
        return model;
    }
}
