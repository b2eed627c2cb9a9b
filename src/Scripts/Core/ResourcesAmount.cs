/*
 * Holds one int per resource and worker type and reads or writes them through an indexer by
 * ResourceType or its int value. Every bulk operation is a loop over the indices from 0 up to
 * Res_MaxIndex. The indices from Res_Worker to Res_Humorist form the worker range, which the
 * worker checks and resets use. Every other index counts as a plain resource. Each loop relies on
 * every index below Res_MaxIndex being one of the indexer's cases, or it throws.
 */
using System;
using System.Collections.Generic;

namespace TimeManagerEngine
{
    /** Amounts of every resource and worker type, in ResourceType order **/
    [Serializable]
    public class ResourcesAmount
    {
        public int food;
        public int wood;
        public int stone;
        public int gem;
        public int worker;
        public int fireman;
        public int wizard;
        public int humorist;
        public int trouvaille;

        /// <summary>
        /// Both bounds are inclusive in the loops below.
        /// </summary>
        private const int FirstWorker = (int)ResourceType.Res_Worker;
        private const int LastWorker = (int)ResourceType.Res_Humorist;

        public ResourcesAmount()
        {
        }

        /// <summary>
        /// Copies entry by entry through the indexer. A null other throws on the first read.
        /// </summary>
        public ResourcesAmount(ResourcesAmount other)
        {
            for (int i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
                this[i] = other[i];
        }

        /// <summary>
        /// Worker counts and any entry not set here stay 0.
        /// </summary>
        public ResourcesAmount(int food, int wood, int stone, int gem)
        {
            this.food = food;
            this.wood = wood;
            this.stone = stone;
            this.gem = gem;
        }

        /// <summary>
        /// Forwards to the int indexer, so both share its switch and its exception.
        /// </summary>
        public int this[ResourceType type]
        {
            get { return this[(int)type]; }
            set { this[(int)type] = value; }
        }

        public int this[int index]
        {
            get
            {
                switch ((ResourceType)index)
                {
                    case ResourceType.Res_Food: return food;
                    case ResourceType.Res_Wood: return wood;
                    case ResourceType.Res_Stone: return stone;
                    case ResourceType.Res_Gem: return gem;
                    case ResourceType.Res_Worker: return worker;
                    case ResourceType.Res_Fireman: return fireman;
                    case ResourceType.Res_Wizard: return wizard;
                    case ResourceType.Res_Humorist: return humorist;
                    case ResourceType.Res_Trouvaille: return trouvaille;
                }
                // An index that no case names throws here, and the setter does the same, instead
                // of being ignored.
                throw new IndexOutOfRangeException("ResourcesAmount index " + index);
            }
            set
            {
                switch ((ResourceType)index)
                {
                    case ResourceType.Res_Food: food = value; return;
                    case ResourceType.Res_Wood: wood = value; return;
                    case ResourceType.Res_Stone: stone = value; return;
                    case ResourceType.Res_Gem: gem = value; return;
                    case ResourceType.Res_Worker: worker = value; return;
                    case ResourceType.Res_Fireman: fireman = value; return;
                    case ResourceType.Res_Wizard: wizard = value; return;
                    case ResourceType.Res_Humorist: humorist = value; return;
                    case ResourceType.Res_Trouvaille: trouvaille = value; return;
                }
                throw new IndexOutOfRangeException("ResourcesAmount index " + index);
            }
        }

        /// <summary>
        /// Lists the types with a count above 0, in index order. A negative count is left out, just
        /// like zero.
        /// </summary>
        public List<ResourceType> WorkersTypes
        {
            get
            {
                var types = new List<ResourceType>();
                for (int i = FirstWorker; i <= LastWorker; i++)
                    if (this[i] > 0)
                        types.Add((ResourceType)i);
                return types;
            }
        }

        public bool haveWorkers
        {
            // Builds the whole worker list on each read only to test whether it is empty.
            get { return WorkersTypes.Count > 0; }
        }

        public bool haveResources
        {
            get
            {
                // Any nonzero entry makes this true, including workers and negative amounts.
                for (int i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
                    if (this[i] != 0)
                        return true;
                return false;
            }
        }

        public void AddResources(ResourcesAmount other)
        {
            // Other is only read. Passing this object itself doubles every entry.
            for (int i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
                this[i] += other[i];
        }

        // Takes the amounts off; without force only when there is enough of everything. Returns whether there was.
        public bool DecreaseResources(ResourcesAmount other, bool force)
        {
            // The check comes before anything is taken, so without force a shortfall leaves every
            // entry as it was. With force, entries may go negative: for example, 3 wood minus 5
            // gives -2 and the call returns false.
            bool enough = IsEnoughResources(other);
            if (enough || force)
                for (int i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
                    this[i] -= other[i];
            return enough;
        }

        public bool IsEnoughResources(ResourcesAmount need)
        {
            // Compares every entry, workers included. A single shortfall gives false.
            for (int i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
                if (this[i] < need[i])
                    return false;
            return true;
        }

        public bool IsEnoughWorkers(ResourcesAmount need)
        {
            // Looks only at the worker range; resources are not compared.
            for (int i = FirstWorker; i <= LastWorker; i++)
                if (this[i] < need[i])
                    return false;
            return true;
        }

        public ResourcesAmount ResetWorkers()
        {
            for (int i = FirstWorker; i <= LastWorker; i++)
                this[i] = 0;
            // Returns this so calls can be chained. For example, new
            // ResourcesAmount(x).ResetWorkers() gives a copy of x without workers.
            return this;
        }

        public void ResetAllButWorkers()
        {
            // Zeros every entry outside the worker range and keeps the worker counts.
            for (int i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
                if (i < FirstWorker || i > LastWorker)
                    this[i] = 0;
        }

        public void Clear()
        {
            for (int i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
                this[i] = 0;
        }
    }
}
