/*
 * A Register holds one motion card and a lock flag, and Registers owns five of them, created empty
 * and unlocked. Its copy constructor clones every card and copies the locks. Clean returns every
 * card to a package and unlocks all registers, and the indexer hands out the Register objects so
 * callers change them in place.
 */
namespace RoboRally {
    public class Register {
        public MotionCard Card { get; set; }
        public bool Locked { get; set; }

        public Register() {
            Card = null;
            Locked = false;
        }
    }

    public class Registers {
        public const int NUM_REGISTERS = 5;

        private Register[] regs = new Register[NUM_REGISTERS];

        public Registers() {
            for (int i = 0; i < NUM_REGISTERS; i++) {
                regs[i] = new Register();
            }
        }

        public Registers(Registers r) {
            for (int i = 0; i < NUM_REGISTERS; i++) {
                regs[i] = new Register();
                if (r.regs[i].Card != null) {
                    regs[i].Card = r.regs[i].Card.Clone();
                } else {
                    regs[i].Card = null;
                }
                regs[i].Locked = r.regs[i].Locked;
            }
        }

        public void Clean(CardPackage<MotionCard> cp) {
            for (int i = 0; i < NUM_REGISTERS; i++) {
                if (regs[i].Card != null) {
                    cp.ReturnCard(regs[i].Card);
                    regs[i].Card = null;
                }
                regs[i].Locked = false;
            }
        }

        public Register this[int ind] {
            get { return regs[ind]; }
        }
    }
}
