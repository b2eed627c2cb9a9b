using UnityEngine;

namespace TimeManagerEngine
{
    //ВНИМАНИЕ! Этот список не хардкодит ID задач в game.json!
    public enum TaskType                                        
    {
        /// <summary>
        /// Values are explicit and not listed in numeric order. Every number from -7 to 91 is used
        /// once, except 38 to 44 and 65. Check that a number is free before adding a member.
        /// </summary>
        NONE = 0,
        gather_food = 1,

        gather_wood = 2,

        gather_stone = 3,

        gather_gem = 4,

        //строительство объекта
        build_worker_house01 = 5,
        build_worker_house02 = 6,
        build_worker_house03 = 7,
        /// <summary>
        /// 8, 9 and 10 are skipped here. The remove_humanwarrior, remove_bonfire and remove_factory
        /// entries further down hold them.
        /// </summary>
        build_fireman_house01 = 11,
        build_fireman_house02 = 12,
        build_fireman_house03 = 13,
        build_mill01 = 14,
        build_mill02 = 15,
        build_mill03 = 16,
        build_sawmill01 = 17,
        build_sawmill02 = 18,
        build_sawmill03 = 19,
        build_quarry01 = 20,
        build_quarry02 = 21,
        build_quarry03 = 22,
        build_mine01 = 23,//5 lvl
        build_mine02 = 24,
        build_mine03 = 25,
                       
                       
        /// <summary>
        /// Continues directly from build_mine03 = 25.
        /// </summary>
        remove_stone = 26,
        remove_wood = 27,
        remove_swamp = 28,
        remove_pit = 29,

        build_bridge = 30,                                  //Построить мост

        move_big_stone = 31,                                //Двинуть большой камень

        take_seed = 32,                                     //Прочесть руну

        restore_beehive = 33,                               //Восстановить улей

        enable_portal = 34,                                 //Активировать портал 

        restore_wharf = 35,                                 //Восстановить пристань

        feed_fire = 36,                                      //Зажечь огонь

        //Секретные задачи
        plant_tree = 37,                                    //Посадить дерево (общая)
        /// <summary>
        /// The per-species entries are negative (-1 to -7), so they cannot collide with the
        /// positive IDs. 38 to 44 stay unassigned.
        /// </summary>
        plant_tree01 = -1,                                   //Посадить дерево (дуб)
        plant_tree02 = -2,                                   //Посадить дерево (берёза)
        plant_tree03 = -3,                                   //Посадить дерево (клён) 
        plant_tree04 = -4,                                   //Посадить дерево (пальма)
        plant_tree05 = -5,                                   //Посадить дерево (ива) 
        plant_tree06 = -6,                                   //Посадить дерево (сосна) 
        plant_tree07 = -7,                                   //Посадить дерево

        /// <summary>
        /// Resumes at 45 after plant_tree = 37.
        /// </summary>
        restore_tree = 45,                                  //Восстановить дерево

        plant_waterlily = 46,                               //Посадить кувшинку

        build_megalith = 47,                                //Построить монолит

        restore_farm = 48,                                  //Восстановить ферму

        burn_signal_fire = 49,                              //Зажечь сигнальный огонь

        restore_net = 50,                                   //Починить острог

        restore_lotus = 51,                                 //Восстановить цветок лотуса

        restore_altar = 52,                                 //Починить алтарь

        plant_big_tree = 53,                                //Посадить дерево большое

        restore_well = 54,                                   //Починить колодец

        set_table = 55,                                     //Установить стол

        turn_on_scene = 56,                                 //Включить сценку

        build_statue = 57,                                  //Построить статую

        build_cableway = 58,                                //Построить канатную дорогу

        remove_troll = 59,                                  //Расчистить тропу от затора

        restore_castle = 60,                                //Восстановить место часового

        build_humorist_house01 = 61,                        //Построить домик гуморист

        /// <summary>
        /// These three fill 8 to 10, between build_worker_house03 = 7 and build_fireman_house01 =
        /// 11.
        /// </summary>
        remove_humanwarrior = 8,                           //молния
        remove_bonfire = 9,                                //молния
        remove_factory = 10,  

        remove_fire = 62,                                  //молния
        remove_enemy_bird = 63,                            //молния
        remove_paint = 64,                                 //молния
        /// <summary>
        /// 65 is skipped between remove_paint = 64 and this entry.
        /// </summary>
        remove_enemy_wolf = 66,                            //молния
        remove_enemy_lion = 67,                            //молния 
        remove_gate = 68,                                  //молния
        remove_drums = 69,                                 //молния 
        remove_pool = 70,                                  //молния
        remove_castle = 71,                                //молния
        remove_accelerator = 72,                           //молния 
        remove_totem = 73,                                 //молния       
        remove_bbq = 74,                                   //молния 
        remove_egg = 75,                                   //молния 
        remove_catapult = 76,                              //молния
        remove_repeater = 77,                              //молния
        remove_enemybase03 = 78,                           //молния
        remove_enemy_snake = 79,                           //молния
        remove_lizard = 80,                                //молния
        remove_hieratic = 81,                              //молния        
        remove_switch = 82,                                //молния
        remove_solver = 83,                                //молния
        remove_multitool = 84,                             //молния
        remove_trouvaille = 85,                            //молния 
        remove_ship = 86,                                  //молния
        remove_colossus = 87,                              //молния
        remove_devastator = 88,                            //молния 
        remove_priest = 89,                                //молния
        
        restore_zeus = 90,                                      //Восстановить зевса
        restore_trojan = 91,

        /// <summary>
        /// MAX is 92, one past restore_trojan. It is not a member count, given the gaps and the
        /// negative values.
        /// </summary>
        MAX,
    }
}
