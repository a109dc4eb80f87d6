/*
 * Builds the first level: two houses, a door, bonuses and a two-step scenario of message screens.
 * The constructor creates the steps before MakeMap, and MakeMap subscribes SecondStep to the
 * player's BonusUp while it builds the first house. Picking up a "ChBonus" moves ScenarioIndex
 * from 0 to 1 and removes that subscription, so later bonuses do not advance it again. Update
 * forwards only to the current step, and each step shows its messages once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadEngine;
using QuadEngineLib;
using QuadEngineLib.Physics;
using QuadEngineLib.Scenes;
using QuadEngineLib.Scenes.MessageScene;
using TimeShooter.WorldScene;
using TimeShooter.WorldScene.MapObjects;
using TimeShooter.WorldScene.Units;

namespace TimeShooter.Levels
{
    public class Level1 : Level
    {
        /// <summary>
        /// Index into Scenario; values at or past Scenario.Count make Update do nothing.
        /// </summary>
        private int ScenarioIndex = 0;
        /// <summary>
        /// Set in MakeHouse1 and closed by the sensor of the second house, so it stays null until
        /// the first house is built.
        /// </summary>
        private Door House1Door;
        private List<ScenarioStep> Scenario;

        public Level1()
            : base()
        {
            Scenario = new List<ScenarioStep>();
            Scenario.Add(MakeStep1());
            Scenario.Add(MakeStep2());
            MakeMap();
        }

        private ScenarioStep MakeStep2()
        {
            var s = new ScenarioStep();
            s.Messages.Add("Message3");
            // Runs when the step's messages are first shown. It moves the player's time by 5 and
            // places a new bonus at (400,100)+(350,220) = (750,320).
            s.OnStartEvent = () =>
            {
                TimedWorld.TimedPlace.TimeWent(TimedWorld.TimedPlace.Player, 5);
                MakeBonus(new Vec2f(400,100));
            };
            return s;
        }

        private ScenarioStep MakeStep1()
        {
            var s = new ScenarioStep();
            s.Messages.Add("Message1");
            s.Messages.Add("Message2");
            return s;
        }

        protected virtual void MakeMap()
        {
            var House = MakeHouse1(new Vec2f(400, 100));
            Map.Add(House);
            House = MakeHouse2(new Vec2f(500, 500), new Vec2f(100, 100));
            Map.Add(House);
        }

        private House MakeHouse2(Vec2f pos, Vec2f size)
        {
            // This house gets no walls; its only behaviour is the separate sensor built below.
            var res = new House(pos);
            var r = new Vec2f(size.X, 20);
            // The sensor is a strip along the bottom edge of the box. For pos (500,500) and size
            // (100,100) it sits at (500,580) and spans (0,0) to (100,20).
            var sensor = new SensorField(pos + size - r, 0);
            sensor.BoxLow = new Vec2f(0, 0);
            sensor.BoxHigh = r;
            // Fires for any object the sensor accepts, not only the player, and closes the first
            // house's door.
            sensor.EnterObject += delegate(SensorFieldEventArgs args)
            {
                if(House1Door != null)
                    House1Door.Close();
            };
            sensor.SetObjectsMonitoring();
            return res;
        }



        private House MakeHouse1(Vec2f pos)
        {
            var res = new House(pos);
            // Each group of four numbers is one wall, x1,y1 to x2,y2, relative to the house;
            // AddWall shifts it by the house position. The left wall leaves a gap from y=150 to
            // y=220.
            float[] walls = {
                            0, 0,  0, 150, 
                            0, 220, 0, 250, 
                            0, 247 , 380, 247 ,
                            380, 250, 380, 0, 
                            380, 3, 0, 3, 
                            120 , 60 , 120 , 247 };
            for (int i = 0; i < walls.Length; i += 4)
            {
                res.AddWall(new Wall(new Vec2f(walls[i], walls[i + 1]), new Vec2f(walls[i + 2], walls[i + 3]), 6, QuadColor.Maroon));
            }
            // Door at x=120 from y=6 to y=60 continues the inner wall that runs from y=60 to
            // y=247.
            House1Door = new Door(new Vec2f(120,6), new Vec2f(120, 60), 3, QuadColor.Green);
            House1Door.Close();
            res.AddWall(House1Door);
            // Called after all walls are added so the sensor box covers them, here (0,0) to
            // (380,250) relative to the house.
            res.SetObjectsMonitoring();
            res.EnterObject += delegate(SensorFieldEventArgs args)
            {
                if (args.Object is PlayerMan)
                {
                    House1Door.Open();
                }
            };
            MakeBonus(pos);
            // Subscribed here, during map building, so the first "ChBonus" pickup triggers the
            // second step.
            TimedWorld.TimedPlace.Player.BonusUp += SecondStep;
            return res;

        }

        private void MakeBonus(Vec2f pos)
        {
            // Every bonus is named "ChBonus" and placed at the given position plus (350,220).
            new Bonus("ChBonus", new Vec2f(350, 220) + pos);
        }

        private void SecondStep(BonusEventArgs e)
        {
            if (e.ReceivedBonus.Name == "ChBonus")
            {
                NextScenario();
                TimedWorld.TimedPlace.Player.BonusUp -= SecondStep;
            }
        }

        private void NextScenario()
        {
            ScenarioIndex++;
        }

        public override void Update()
        {
            // Past the last step nothing runs. In practice the index stops at 1, because
            // SecondStep unsubscribes itself after one pickup.
            if(ScenarioIndex >= Scenario.Count)
                return;
            Scenario[ScenarioIndex].Update();
        }
    }

    public class ScenarioStep
    {
        public List<string> Messages;
        public Action OnStartEvent;

        /// <summary>
        /// Set once by ShowMessages, so Update shows the messages a single time.
        /// </summary>
        public bool IsStarted { get; private set; } = false;

        public ScenarioStep(string message = "")
        {
            Messages = new List<string>();
            // A blank or null message leaves the list empty.
            if (string.IsNullOrWhiteSpace(message))
                return;
            Messages.Add(message);
        }

        public void Update()
        {
            if(IsStarted)
                return;
            ShowMessages();
        }

        private void ShowMessages()
        {
            // Reuses the one MessageBlock scene if the game already has it and adds one otherwise.
            var messBlock =Quad.Game.GetScene<MessageBlock>();
            if (messBlock == null)
            {
                messBlock = new MessageBlock();
                Quad.Game.AddScene(messBlock);

            }

            // Returning to the current scene after the messages requires this to be set before the
            // switch.
            messBlock.NextScene = Quad.Game.CurrentScene;
            // Assigns this step's list itself, not a copy.
            messBlock.Messages = Messages;
            IsStarted = true;
            // The start action runs before the scene switch, so its time change and bonus already
            // apply when play resumes.
            OnStartEvent?.Invoke();
            Quad.Game.SelectScene(messBlock, false, true);
        }

    }
}
